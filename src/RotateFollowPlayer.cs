/*
 * Each frame, this turns the object about z so its local up points from the player toward it. The
 * angle is clamped to plus or minus limitAngle and eased in.
 */
using UnityEngine;

public class RotateFollowPlayer:MonoBehaviour
{
	private Transform m_transform;
	private Transform m_target;
	public float rotateSpeed;
	public float limitAngle;
	
	private Vector3 tempAngle2bullet = Vector3.zero;
	private void Awake()
	{
		m_transform = transform;
	}
	private void Start()
	{
		m_target = PlayerClient.instance.transform;
	}
	private void Update()
	{
		if (m_target != null)
		{
			Vector3 dir = (m_transform.position - m_target.position).normalized;
			// Atan2 measures from the x axis, and subtracting 90 measures from up instead; for
			// example, dir (0,1) gives 0.
			tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg - 90);
			tempAngle2bullet.z = Mathf.Clamp(tempAngle2bullet.z, -limitAngle, limitAngle);
			m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);
		}
		else
		{
			m_target = PlayerClient.instance.transform;
		}
	}
}
