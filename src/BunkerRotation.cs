/*
 * Turns a bunker each frame so that its down axis eases toward the player, fetching the player
 * transform lazily from PlayerClient.instance.
 */
using UnityEngine;

public class BunkerRotation : MonoBehaviour
{
    private Transform m_transform;
    private Vector3 tempAngle2bullet = Vector3.zero;
    public float rotateSpeed;
    private Transform m_target;

    private void Awake()
    {
        m_transform = transform;
    }

    void Update()
    {
        if(m_target == null)
        {
            m_target = PlayerClient.instance.transform;
            return;
        }
        // The vector points from the player to the bunker. Subtracting 90 from its angle makes the
        // bunker's up axis point away from the player. For example, a player directly below gives
        // (0,1), an angle of 90 and a z rotation of 0.
        var angle2point = m_transform.position - m_target.position;
        angle2point.Normalize();
        tempAngle2bullet = new Vector3(0, 0, Mathf.Atan2(angle2point.y, angle2point.x) * Mathf.Rad2Deg - 90f);
        // Lerp with rotateSpeed × deltaTime eases toward the target angle instead of snapping to
        // it.
        m_transform.rotation = Quaternion.Lerp(m_transform.rotation, Quaternion.Euler(tempAngle2bullet), rotateSpeed * Time.deltaTime);    
    }
}
