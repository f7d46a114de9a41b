/*
 * Enemy bullet whose damage is picked from three per-difficulty values each time it is enabled.
 * Touching the player or support ship deals that damage, spawns explosionPrefab at the bullet's
 * position and returns the bullet to SimplePool. On disable it destroys the object referenced by
 * tr_parent.
 */
using UnityEngine;

public class TriggerBulletenemy : MonoBehaviour
{
    private int BulletDamage;

    public int Damage_Normal;
    public int Damage_Hard;
    public int Damage_Crazy;

    #region Unity Func
    void Start()
    {

    }

    private void OnEnable()
    {
        ResetParameter();
    }
    #endregion

    [SerializeField]
    private GameObject explosionPrefab;

    [SerializeField]
    private GameObject tr_parent;

    private void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "Player")
        {
            PlayerClient.instance.DecreaHealth(BulletDamage);

            SimplePool.Spawn(explosionPrefab, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }
        else if(_other.tag == "SupportShip")
        {
            SupportShip.instance.DecreaHealth(BulletDamage);

            SimplePool.Spawn(explosionPrefab, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);
        }

    }
   
    #region Reset Task
   
    private void ResetParameter()
    {
        // Difficulties 0, 1 and 2 map to Normal, Hard and Crazy. Any other value keeps the last
        // damage, which is 0 on the first enable.
        switch(StaticVariable.Choose_difficultly)
        {
            case 0:
                BulletDamage = Damage_Normal;
                break;
            case 1:
                BulletDamage = Damage_Hard;
                break;
            case 2:
                BulletDamage = Damage_Crazy;
                break;
        }
    }
    #endregion

    private void OnDisable()
    {
        // Unity reports a destroyed object as null, so after the first disable this check skips.
        if (tr_parent != null)
            Destroy(tr_parent);
    }
}
