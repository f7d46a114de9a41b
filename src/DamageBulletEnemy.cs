/*
 * Holds an enemy bullet's damage value, hidden in the Inspector.
 */
using UnityEngine;

public class DamageBulletEnemy : MonoBehaviour
{
    [HideInInspector]
    public int BulletDamage;
}
