/*
 * Super bullet whose tail trail is switched on at each spawn and cleared and switched off on
 * despawn. It also carries a looping speed tween on speedBullet.
 */
using VELDANIA.Common.Utils;
using DG.Tweening;
using UnityEngine;

namespace VELDANIA.Ship.Bullet
{
    public class SuperBulletMainShip3 : BulletMainShip
    {
        [SerializeField]private AnimationCurve curveSpeed;
        TrailRenderer m_trail;
        float speedBullet;
        protected override void getAllComponent()
        {
            base.getAllComponent();
            m_trail = transform.GetTransformRecursive("tail").GetComponent<TrailRenderer>();
            
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_trail.enabled = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_trail.Clear();
            m_trail.enabled = false;
            DOTween.Kill(speedBullet);
        }

        void variationSpeed()
        {
            // Starts from speed and eases speedBullet down to speed − 2 over 0.5 s along
            // curveSpeed. OnComplete calls this method again, so once started the cycle repeats.
            speedBullet = speed;
            DOTween.To(() => { return speedBullet; }, (x) => { speedBullet = x; }, speed - 2, 0.5f).
                SetEase(curveSpeed).OnComplete(variationSpeed);
        }
    }
}
