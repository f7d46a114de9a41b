/*
 * Lid-mounted launcher that, while a collider on layer 17 is inside its trigger, waits 8 to 15 s,
 * plays the lid-opening animation, and 1.2 s later sounds a signal and spawns one missile at its
 * own position and rotation. Leaving the trigger or disabling cancels a pending launch, and
 * enabling resets the lid to its default state.
 */
using System.Collections;
using UnityEngine;

public class MissileLauncherController : MonoBehaviour
{
    private int hashOpenLid;
    private int hashDefault;

    public Animator m_animator;
    public GameObject prefab_missle;
    public AudioSource SOS_Signal;

    private void Awake()
    {
        hashOpenLid = Animator.StringToHash("OpenLid");
        hashDefault = Animator.StringToHash("DefaultLid");
    }

    private void OnEnable()
    {
        m_animator.Play(hashDefault, 0, 0.0f);
    }

    IEnumerator ienumAttack()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(8f, 15f));
        m_animator.Play(hashOpenLid, 0, 0.0f);
        yield return new WaitForSeconds(1.2f);
        SOS_Signal.Play();
        SimplePool.Spawn(prefab_missle, transform.position, transform.rotation);
    }

    private void StartAttack()
    {
        StartCoroutine(ienumAttack());
    }

    private void StopAttack()
    {
        StopAllCoroutines();
    }

    private void OnDisable()
    {
        StopAttack();
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.layer == 17)
        {
            // Each entering layer-17 collider starts its own attack, while any exit stops them
            // all.
            StartAttack();
        }
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
        if (_collider.gameObject.layer == 17)
        {
            StopAttack();
        }
    }
}
