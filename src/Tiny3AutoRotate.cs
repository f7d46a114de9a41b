/*
 * Orbits the object clockwise around its parent by one degree per frame and turns its up axis
 * toward a random enemy from the level's list. It picks a new enemy when none is held or when the
 * current one has left the list.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
public class Tiny3AutoRotate : MonoBehaviour
{
    private Transform m_transform;
    private Transform point;
    private Transform target = null;
    private Vector3 angle2bullet = Vector3.zero;


    private void Awake()
    {        
        m_transform = transform;
        point = m_transform.parent;
    }

    private void Update()
    {  
            m_transform.RotateAround(point.position, point.forward, -1);
          
        if (target == null)
        {
             if (LevelManager.instance.listEnemy.Count > 0)
                        target = LevelManager.instance.listEnemy[Random.Range(0, LevelManager.instance.listEnemy.Count)];
        }
        else if (!LevelManager.instance.listEnemy.Contains(target))
        {
            if (LevelManager.instance.listEnemy.Count > 0)
                        target = LevelManager.instance.listEnemy[Random.Range(0, LevelManager.instance.listEnemy.Count)];
        
       Vector3 v = (target.position - m_transform.position);
       v.Normalize();
       // Atan2 measures the angle from +x, and subtracting 90 converts it into a z rotation for
       // the up axis; a target straight to the right gives -90.
       angle2bullet = new Vector3(0f , 0f , Mathf.Atan2(v.y, v.x)*Mathf.Rad2Deg - 90);
       m_transform.rotation = Quaternion.Euler(angle2bullet);
        }
        else 
        {
             Vector3 v = (target.position - m_transform.position);      
             v.Normalize();
             angle2bullet = new Vector3(0f , 0f , Mathf.Atan2(v.y, v.x)*Mathf.Rad2Deg - 90);
             m_transform.rotation = Quaternion.Euler(angle2bullet);
        }
 
    }
}
