/*
 * Pooled missile that, each time it is enabled, swings toward a fixed point for half a second. It
 * then waits decay seconds, spawns an orientLine object at a random edge position and returns
 * itself to the pool.
 */
using UnityEngine;
using System.Collections;

public class Boss6_RepresentMissile : MonoBehaviour
{
    public float decay;
    float speed;
    private Rigidbody2D m_rigid;
    private Transform m_transform;
    public GameObject orientLine;

    float homingPower = 200f;
    private Transform m_target;
    Vector2 v_target = new Vector2(0f, 8f);

    void Awake(){
        m_transform = transform;
        m_rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// The flight starts on enable and stops on disable because pooled objects are reused, so each
    /// spawn reruns it from the start.
    /// </summary>
    void OnEnable(){
        StartCoroutine(ChangeDirection());
    }

    void OnDisable(){
        StopAllCoroutines();
    }

    IEnumerator ChangeDirection(){
		// A fresh turn strength between 10 and 200 is drawn for each flight, so missiles curve
		// differently.
		homingPower = Random.Range(10f, 200f);
		speed = 0;

		float timeChangeDirection = 0.5f;

		while (timeChangeDirection > 0){
            speed += 0.2f;
			Vector2 point2Target = (v_target - (Vector2)m_transform.position).normalized;
			// The z of the cross product tells which side of the missile's up axis the point (0,
			// 8) lies on, and so sets the turn direction.
			float value = Vector3.Cross(point2Target, m_transform.up).z;
			m_rigid.angularVelocity = homingPower * value;
			// Speed grows by 0.2 per frame along −up, reaching about 6 after the roughly 30 frames
			// of 0.5 s at 60 fps.
			m_rigid.velocity = m_transform.up * -speed;

			timeChangeDirection -= Time.deltaTime;
			// Yielding a float waits one frame.
			yield return timeChangeDirection;
		}

		m_rigid.angularVelocity = 0;

        yield return new WaitForSeconds(decay);

        SimplePool.Spawn(orientLine, getRandomPos(), Quaternion.identity);

		SimplePool.Despawn(gameObject);
    }

    Quaternion getRandomRotation(){
		if (m_target == null) m_target = PlayerClient.instance.transform;
		Vector3 point2Target = transform.position - m_target.position;
		point2Target.Normalize();
		Vector3 tempAngle = new Vector3(0f, 0f, Mathf.Atan2(point2Target.y, point2Target.x) * Mathf.Rad2Deg + 90f);
        return Quaternion.Euler(tempAngle + Vector3.forward * Random.Range(-30f, 30f));
    }

    Vector3 getRandomPos(){
        float tempX = 0f;
        float tempY = 0f;

        // Picks one of four edges with equal chance: x = ±5 with y in −6..6, or y = ±6 with x in
        // −5..5.
        if(Random.Range(0, 2) == 0){
            if(Random.Range(0, 2) == 0){
                tempX = -5f;
                tempY = Random.Range(-6f, 6f);
            }
            else {
                tempX = 5f;
                tempY = Random.Range(-6f, 6f);
            }
        }
        else {
            if(Random.Range(0, 2) == 0){
                tempY = -6f;
                tempX = Random.Range(-5f, 5f);
            }
            else {
                tempY = 6f;
                tempX = Random.Range(-5f, 5f);
            }
        }

        return new Vector3(tempX, tempY, 0);
    }

    
}
