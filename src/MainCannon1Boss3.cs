/*
 * Aims a cannon at the player and, once StartFire is called, fires a laser in a charge, fire and
 * pause cycle. The rotation and fire coroutines share the isRotate flag: firing clears it so the
 * aim holds still while the laser is on, then sets it again and restarts the rotation loop.
 * StopFire cancels both loops, hides the laser and disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CapsuleCollider2D))]
public class MainCannon1Boss3 : MonoBehaviour
{
    Transform m_transform, m_target;
    Vector3 tempAngle2bullet = Vector3.zero;

    public float rotateSpeed;
    bool isRotate;

    public GameObject _laser;
    public ParticleSystem accumulation,spark;
    public AudioSource powerupSwoosh,impactLaser;

    WaitForSeconds wait4fire;

    Boss3HealthManager health_manager;

    private void Awake() {
        m_transform = transform;
        m_target = PlayerClient.instance.transform;
        health_manager = GetComponent<Boss3HealthManager>();
        // Harder difficulty shortens the pause before each charge.
        switch (StaticVariable.Choose_difficultly)
        {
            case 0:
                wait4fire = new WaitForSeconds(1f);
                break;
            case 1:
                wait4fire = new WaitForSeconds(0.8f);
                break;
            case 2:
                wait4fire = new WaitForSeconds(0.65f);
                break;
        }
    }

    void OnEnable() {
        // Starts aiming on every enable, before any firing begins.
        isRotate = true;
        StartCoroutine(ienumRotation());
    }

    IEnumerator ienumRotation() {
        while (isRotate) {
            Vector3 angle2point = m_transform.position - m_target.position;
            angle2point.Normalize();
            // Converts the direction from the player to the cannon into degrees and subtracts 90,
            // which points the cannon's up axis away from the player: with the player directly
            // below, atan2 gives 90 and z is 0.
            tempAngle2bullet = new Vector3(0f, 0f, Mathf.Atan2(angle2point.y, angle2point.x) * 57.29578f - 90);
            // Lerp moves only part of the way each frame, so the cannon trails a moving player
            // instead of snapping onto them.
            m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// One cycle is wait4fire, a 1.2-second charge and 0.8 seconds of laser; at difficulty 0 that
    /// is 1 + 1.2 + 0.8 = 3 seconds.
    /// </summary>
    IEnumerator ienumFire() {
        WaitForSeconds delay3 = new WaitForSeconds(0.8f);
        WaitForSeconds delay = new WaitForSeconds(1.2f);
        while (true) {
            yield return wait4fire;
            accumulation.Play();
            powerupSwoosh.Play();
            yield return delay;
            spark.Play();
            powerupSwoosh.Stop();
            impactLaser.Play();
            CameraShake.instance.Shake(0.8f, 0.2f, 0.1f);
            isRotate = false;
            _laser.SetActive(true);
            yield return delay3;
            spark.Stop();
            isRotate = true;
            _laser.SetActive(false);
            // The rotation loop has already exited while isRotate was false, so it has to be
            // started again.
            StartCoroutine(ienumRotation());
        }
    }

    public void StartFire() {
        health_manager.isHurt = true;
        LevelManager.instance.listEnemy.Add(transform);
        StartCoroutine(ienumFire());
    }

    public void disableLaser() {
        _laser.SetActive(false);
    }

    public void StopFire() {
        StopAllCoroutines();
        disableLaser();
        GetComponent<MainCannon1Boss3>().enabled = false;
    }
}
