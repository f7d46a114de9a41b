/*
 * Fires one shot per StartFire call: plays the muzzle flash on child 2 and spawns a pooled bullet
 * at child 1's position and rotation.
 */
using UnityEngine;

public class ChildCannon3Boss3 : HealthManager
{
    public GameObject _bullet;

    private Transform _firePoint;

    private ParticleSystem MuzzleFlash;

    private bool isHurt = false;

    private void Awake()
    {
        _firePoint = transform.GetChild(1);
        MuzzleFlash = transform.GetChild(2).GetComponent<ParticleSystem>();
    }

    public void StartFire()
    {
        MuzzleFlash.Play();
        SimplePool.Spawn(_bullet, _firePoint.position, _firePoint.rotation);
    }

}
