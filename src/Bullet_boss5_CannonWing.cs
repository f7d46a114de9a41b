/*
 * Moves a bullet at speed 3 along its local down axis and bounces it off the box x ±2.5, y ±5. The
 * bounce mirrors its heading and turns the sprite to match.
 */
using System.Collections;
using UnityEngine;
public class Bullet_boss5_CannonWing : MonoBehaviour
{
    private Transform m_transform;
    private Rigidbody2D rigid;
    private bool iCheck = false;
    private void Awake()
    {
        m_transform = transform;
        rigid = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        // Disabling stops coroutines, so a lock left set mid-delay is cleared here.
        iCheck = false;
        rigid.velocity = m_transform.up * -3f;
        StartCoroutine(OnReflect());
    }
    
    IEnumerator OnReflect()
    {
        while (true)
        {
            // Every edge reflects only when not locked; the 0.1 s lock keeps a bullet still past an
            // edge from flipping back every frame.
            if((m_transform.position.y <= -5f || m_transform.position.y >= 5f) && !iCheck)
            {
                iCheck = true;
                StartCoroutine(DelayReturnReflectState());
                Vector3 outVec = Vector3.Reflect(m_transform.up, Vector3.up);
                outVec.Normalize();
                // The rotation puts local up along outVec; the -90 converts the atan2 angle,
                // measured from +x, to one measured from +y.
                Vector3 nVec = new Vector3(0, 0, Mathf.Atan2(outVec.y, outVec.x) * 180 / Mathf.PI - 90);
                m_transform.rotation = Quaternion.Euler(nVec);
                rigid.velocity = m_transform.up * -3f;
            }

            else if ((m_transform.position.x <= -2.5f || m_transform.position.x >= 2.5f) && !iCheck)
            {
                iCheck = true;
                StartCoroutine(DelayReturnReflectState());

                Vector3 outVec = Vector3.Reflect(m_transform.up, Vector3.right);
                outVec.Normalize();
                Vector3 nVec = new Vector3(0, 0, Mathf.Atan2(outVec.y, outVec.x) * 180 / Mathf.PI - 90);
                m_transform.rotation = Quaternion.Euler(nVec);
                rigid.velocity = m_transform.up * -3f;
            }
            
            yield return null;
        }
    }
    IEnumerator DelayReturnReflectState() 
    {
        yield return new WaitForSeconds(0.1f);
        iCheck = false;
    }
}
