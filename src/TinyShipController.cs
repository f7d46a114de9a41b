/*
 * Each frame, eases this object toward the target by closing a fixed share of the remaining gap.
 */
using UnityEngine;

public class TinyShipController : MonoBehaviour
{
	public Transform target;

	private Transform m_transform;

	private float speed = 10f;

	private void Awake()
	{
		m_transform = base.transform;
	}

	private void Update()
	{
		// At 60 fps, t is 10/60, about 0.17; Lerp clamps t above 1.
		m_transform.position = Vector3.Lerp(m_transform.position, target.position, speed * Time.deltaTime);
	}
}
