/*
 * Returns the linked warning object to the pool whenever this missile disables.
 */
using DG.Tweening;
using UnityEngine;

public class MissileEnemy : MonoBehaviour
{
    [HideInInspector] public GameObject WarningMissile;

    void OnDisable()
    {
        SimplePool.Despawn(WarningMissile);
    }
}
