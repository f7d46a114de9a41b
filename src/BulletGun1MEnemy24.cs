/*
 * Moves a pooled bullet along a waypoint path copied from a DOTweenPath, reshaped by the bullet's
 * own scale, rotation and position, at a speed taken from the entry for the current difficulty.
 * The bullet returns to the pool when the path ends or when it touches the player or the support
 * ship, spawning an explosion if one is set. Enabling waits one frame before reading the
 * transform. Disabling kills tweens and coroutines and clears the trail so a reused bullet starts
 * fresh.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
public class BulletGun1MEnemy24 : MonoBehaviour 
{
    [SerializeField] DOTweenPath bulletOrbit;
    [SerializeField] TrailRenderer trail;
    [SerializeField] GameObject effectExplosion;
    [SerializeField] float defAngle;
	[SerializeField] Parameter[] bulletPara;

	private void OnEnable()
    {
		transform.DOKill();
		StartCoroutine(firstDelay());
	}

	IEnumerator firstDelay()
	{
		// Waits a frame so the position, rotation and scale given by the spawner are in place
		// before the path is built.
		yield return null;
		startMove();
	}

    void startMove()
    {
		Vector3[] newWps = new Vector3[bulletOrbit.wps.Count];
		// Rotation relative to the angle the path was authored at; e.g. z of 120 with defAngle 90
		// turns the path by 30 degrees.
		float deltaAngle = transform.eulerAngles.z - defAngle;

		for (int i = 0; i < newWps.Length; i++)
		{
			newWps[i] = bulletOrbit.wps[i];
			// Each waypoint is scaled first, so a negative x scale mirrors it, then rotated around
			// z, then moved to the bullet's position.
			newWps[i] = new Vector3(newWps[i].x * transform.localScale.x, newWps[i].y * transform.localScale.y, 0);
			newWps[i] = Quaternion.AngleAxis(deltaAngle, Vector3.forward) * newWps[i];
			newWps[i] = newWps[i] + transform.position;
		}
		transform.DOPath(newWps, bulletPara[StaticVariable.Choose_difficultly].speedBullet, PathType.CatmullRom, PathMode.Full3D)
			.SetSpeedBased()
            .SetEase(bulletOrbit.easeCurve)
			.OnComplete(MoveDone);
    }

	void OnDisable()
	{
		transform.DOKill();
		StopAllCoroutines();
		if (trail != null)
		{
			trail.Clear();
		}
	}

    void MoveDone()
    {
        if (effectExplosion != null)
        {
            SimplePool.Spawn(effectExplosion, transform.position, transform.rotation);
        }
        SimplePool.Despawn(gameObject);
    }

	void OnTriggerEnter2D(Collider2D _other)
	{
		if (_other.tag == "Player")
		{
			PlayerClient.instance.DecreaHealth(bulletPara[StaticVariable.Choose_difficultly].damageBullet);
			if (effectExplosion != null)
			{
				SimplePool.Spawn(effectExplosion, transform.position, transform.rotation);
			}
			SimplePool.Despawn(gameObject);
		}
		else if (_other.tag == "SupportShip")
		{
			SupportShip.instance.DecreaHealth(bulletPara[StaticVariable.Choose_difficultly].damageBullet);
			if (effectExplosion != null)
			{
				SimplePool.Spawn(effectExplosion, transform.position, transform.rotation);
			}
			SimplePool.Despawn(gameObject);
		}
	}
    [System.Serializable]
    public class Parameter
    {
        public int damageBullet;
        public float speedBullet;
    }
}
