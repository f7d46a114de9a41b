/*
 * Turret enemy that turns toward the player, limited to minAngle to maxAngle, and fires bullet
 * pairs from two fire points. Firing starts 1.2 s after enable and repeats forever: three volleys
 * of three pairs each, then a pause. Every wait is divided by difficulty plus one, so harder
 * settings fire faster.
 */
using System.Collections;
using UnityEngine;

public class MediumEnemy2 : MonoBehaviour {
    Transform m_transform;
    Transform m_target;

    public GameObject bullet;
    public Transform[] FirePoints;

    ParticleSystem[] muzzleParts;
    //This for Rotate 
    public float rotateSpeed;

    public float minAngle;
    public float maxAngle;
    Vector3 tempAngle2bullet = Vector3.zero;

    AudioSource soundShotEffect;

	void Awake () 
    {
        m_transform = transform;
        m_target = PlayerClient.instance.transform;
        muzzleParts = new ParticleSystem[FirePoints.Length];
        // Only the first two fire points get muzzle particles, so FirePoints needs at least two
        // entries, each with a ParticleSystem.
        muzzleParts[0] = FirePoints[0].GetComponent<ParticleSystem>();
        muzzleParts[1] = FirePoints[1].GetComponent<ParticleSystem>();
        soundShotEffect = GetComponent<AudioSource>();
    }
	
	void Update () 
    {
	    if (m_target == null)
        {
            // While the target is missing, the lookup is retried only every third frame.
            if(Time.frameCount % 3 == 0)
            {
                m_target = PlayerClient.instance.transform;
            }
            
            return;
        }

        Vector3 angle2point = m_transform.position - m_target.position;
        angle2point.Normalize();
        // Angle of the vector from the player to this turret, minus 90 degrees. Example: with the
        // player straight below, the vector is (0, 1), atan2 gives 90°, and the result is 0, so no
        // rotation.
        tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(angle2point.y, angle2point.x) * Mathf.Rad2Deg - 90);
        tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, minAngle, maxAngle);
        // rotateSpeed * deltaTime is a blend factor per frame, not degrees, so turning slows as
        // the turret nears its target angle.
        m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
    }

    void OnEnable()
    {
        // Difficulty 0, 1 and 2 become divisors 1, 2 and 3.
        StartCoroutine(cycleShoot(StaticVariable.Choose_difficultly + 1));
    }

    IEnumerator cycleShoot(int value)
    {
        yield return new WaitForSeconds(1.2f);
        // Example for Hard (divisor 3): 0.1 s between pairs, 0.133 s before each volley and a 1 s
        // pause; one cycle fires 9 pairs, or 18 bullets.
        YieldInstruction delayShoot = new WaitForSeconds(0.3f/value);
        YieldInstruction delayFire = new WaitForSeconds(0.4f/value);
        YieldInstruction wait4Fire = new WaitForSeconds(3.0f/value);

        while (true)
        {
            for (int fireCount = 0; fireCount < 3; fireCount++)
            {
                yield return delayFire;
                for (int shootCount = 0; shootCount < 3; shootCount++)
                {
                    Shoot();
                    yield return delayShoot;
                }
            }
            yield return wait4Fire;
        }
    }
    
    void Shoot()
    {
        soundShotEffect.Play();
        muzzleParts[0].Play();
        muzzleParts[1].Play();

        // Both bullets take the turret's current rotation, not their fire point's.
        SimplePool.Spawn(bullet, FirePoints[0].position, m_transform.rotation);
        SimplePool.Spawn(bullet, FirePoints[1].position, m_transform.rotation);
    }
}
