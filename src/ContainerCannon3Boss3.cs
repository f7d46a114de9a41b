/*
 * Fires volleys from a set of child cannons, showing the container with an animation first and
 * hiding it afterwards. StartFire sets the health manager's isHurt flag, registers the transform
 * with the level and starts one volley. nextState and nextStateFinal change the round count and
 * the gap between shots for later volleys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContainerCannon3Boss3 : MonoBehaviour
{
    public ChildCannon3Boss3[] Cannon3sController;
    Animator m_animator;
    int hashAppear, hashHide;
    WaitForSeconds wait4anim, delayShot;

    [SerializeField]
    AudioSource missileSFX;

    Boss3HealthManager health_manager;

    private void Awake() {
        wait4anim = new WaitForSeconds(1f);
        delayShot = new WaitForSeconds(0.2f);
        m_animator = GetComponent<Animator>();
        hashAppear = Animator.StringToHash("Appear");
        hashHide = Animator.StringToHash("HideCannon");
        health_manager = GetComponent<Boss3HealthManager>();
    }

    /// <summary>
    /// Each round fires the cannons one at a time with delayShot between them, then waits one extra
    /// delayShot; with 3 cannons, fireRate 2 and 0.3 seconds, the volley takes 1 + 2 × (3 × 0.3 +
    /// 0.3) = 3.4 seconds. The sound is restarted only if it has stopped.
    /// </summary>
    IEnumerator ienumFire() {
        m_animator.Play(hashAppear, 0, 0f);
        yield return wait4anim;
        for (int j = 0; j < fireRate; j++) {
            for (int i = 0; i < Cannon3sController.Length; i++) {
                if (!missileSFX.isPlaying) {
                    missileSFX.Play();
                }
                Cannon3sController[i].StartFire();
                yield return delayShot;
            }
            yield return delayShot;
        }
        m_animator.Play(hashHide, 0, 0f);
    }

    /// <summary>
    /// Number of rounds in each volley.
    /// </summary>
    int fireRate = 1;
    public void StartFire() {
        health_manager.isHurt = true;
        // Adds the same transform once for each cannon, so the enemy list holds it that many
        // times.
        for (int a = 0; a < Cannon3sController.Length; a++) {
            LevelManager.instance.listEnemy.Add(transform);
        }
        StartCoroutine(ienumFire());
    }

    public void nextState() {
        fireRate = 2;
        delayShot = new WaitForSeconds(0.3f);
    }

    public void nextStateFinal() {
        // Harder difficulty gives more rounds and shorter gaps; any unlisted value gets the
        // easiest settings.
        switch (StaticVariable.Choose_difficultly) {
            case 0:
                fireRate = 4;
                delayShot = new WaitForSeconds(0.35f);
                break;
            case 1:
                fireRate = 5;
                delayShot = new WaitForSeconds(0.3f);
                break;
            case 2:
                fireRate = 6;
                delayShot = new WaitForSeconds(0.25f);
                break;
            default:
                fireRate = 4;
                delayShot = new WaitForSeconds(0.35f);
                break;
        }
    }
}
