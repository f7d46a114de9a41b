/*
 * Drives an idle penguin through two phases that take turns. Moving picks a random spot near the
 * local position captured in Awake, plays the move or jump clip, and tweens there. On arrival,
 * headRotateAnimation turns the head a random number of times with the Animator off, then hands
 * back to Moving. The two methods call each other only through tween completion callbacks, so the
 * cycle repeats without end.
 */
using DG.Tweening;
using UnityEngine;
namespace Animal
{
    public class Penguin : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Transform tr_head;

        private const string state_move = "move";
        private const string state_jump = "jump";
        private const string state_idle = "idle";
        private const string state_default = "default";


        /// <summary>
        /// Integer Random.Range excludes its upper bound, so head angles fall between -20 and 34
        /// degrees.
        /// </summary>
        private const int minHeadAngle = -20; private const int maxHeadAngle = 35;
        private Vector3 startLocalPos;
        private void Awake()
        {
            startLocalPos = transform.localPosition;
            Moving();
        }

        void headRotateAnimation(int total)
        {
            if (total <= 0)
            {
                Moving();
                return;
            }
            // The Animator is switched off so it cannot overwrite the head rotation set by the
            // tween; Moving switches it back on.
            _animator.enabled = false;
            int rotateTo = Random.Range(minHeadAngle, maxHeadAngle);
            float delay = Random.Range(0.5f, 1f);
            float timeRotate = Random.Range(0.1f, 0.3f);
            tr_head.DOLocalRotate(new Vector3(0, 0, rotateTo), timeRotate).SetDelay(delay).OnComplete(() =>
            {
                headRotateAnimation(total - 1);
            });

        }
        void Moving()
        {
            transform.DOKill();
            _animator.enabled = true;
            Vector3 toPos = startLocalPos + new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(-0.3f, 0.3f), 0);
            float delay = 0;
            if (Random.Range(0, 100) < 70)
            {
                delay = Random.Range(0.12f, 0.2f);
                // The same value sets the clip speed and, through SetSpeedBased, the tween speed
                // in units per second, so at 0.15 a 0.45-unit move takes about 3 seconds.
                _animator.speed = delay;
                _animator.Play(state_move, 0, 0);
            }
            else
            {
                delay = Random.Range(0.35f, 0.55f);
                _animator.speed = delay;
                _animator.Play(state_jump, 0, 0);
            }
            if (toPos.x > transform.localPosition.x)
            {
                // Flipping the first child's X scale makes the sprite face the direction of
                // travel.
                transform.GetChild(0).localScale = new Vector3(1, 1, 1);
            }
            else
            {
                transform.GetChild(0).localScale = new Vector3(-1, 1, 1);
            }
            transform.DOLocalMove(toPos, delay).SetSpeedBased().OnComplete(() =>
            {
                // Integer Random.Range(1, 7) gives 1 to 6 head turns before walking again.
                headRotateAnimation(Random.Range(1, 7));
            });
        }

    }
}
