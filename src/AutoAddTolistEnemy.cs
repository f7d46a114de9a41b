/*
 * Adds this transform to the level manager's enemy list on enable and removes it on disable.
 */
using UnityEngine;

public class AutoAddTolistEnemy : MonoBehaviour
{
    void OnEnable()
    {
        LevelManager.instance.listEnemy.Add(transform);
    }
    void OnDisable()
    {
        LevelManager.instance.listEnemy.Remove(transform);
    }
}
