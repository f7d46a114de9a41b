/*
 * Pooled warning marker. It appears at a random point on the rectangle x = ±5, y = ±6, turns so
 * that -up points at the player within ±30°, and one second after enabling spawns the missile
 * prefab at its own position and rotation, then despawns itself.
 */
using Boss4.Manager;
using System.Collections;
using UnityEngine;

public class Boss6_OrientLine : MonoBehaviour
{
    public GameObject prafab_missile;
    private Transform m_target;
    /// <summary>
    /// Largest random deviation from the exact aim, in degrees.
    /// </summary>
    private float limitAngle = 30;

    private void Awake()
    {
        m_target = PlayerClient.instance.transform;
        
    }

    private void Start()
    {
        // OnEnable runs before Start, so on first activation the pose is picked twice, and the
        // missile spawned a second later uses the pose from Start.
        transform.position = getRandomPos();
        transform.rotation = getRandomRotation();
    }

    private void OnEnable()
    {
        transform.position = getRandomPos();
        transform.rotation = getRandomRotation();
        StartCoroutine(ienumSpawnMissile());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator ienumSpawnMissile()
    {
        yield return new WaitForSeconds(1f);
        SimplePool.Spawn(prafab_missile, transform.position, transform.rotation);
        // Returning to the pool disables the object, and OnDisable then stops its coroutines.
        SimplePool.Despawn(gameObject);
    }

    private Quaternion getRandomRotation()
    {
        if (m_target == null)
        {
            m_target = PlayerClient.instance.transform;
        }
        Vector3 dir = transform.position - m_target.position;
        dir.Normalize();
        Vector3 newDirection = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI - 90f);
        // Example: marker at (5, 0) and player at the origin give dir (1, 0) and z of -90°, so -up
        // points toward -x, then a random offset of ±30° is added.
        return Quaternion.Euler(newDirection + Vector3.forward * UnityEngine.Random.Range(-limitAngle, limitAngle));
    }


    private Vector3 getRandomPos()
    {
        float x = 0;
        float y = 0;

        // The first coin picks the left/right edges or the top/bottom edges; the second picks
        // which side.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                x = -5;
                y = UnityEngine.Random.Range(-6f, 6f);
            }
            else
            {
                x = 5;
                y = UnityEngine.Random.Range(-6, 6f);
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                y = -6;
                x = UnityEngine.Random.Range(-5f, 5f);
            }
            else
            {
                y = 6;
                x = UnityEngine.Random.Range(-5f, 5f);
            }
        }


        return new Vector3(x, y, 0);
    }
    
}
