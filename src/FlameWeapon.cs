/*
 * Does nothing: Start and Update are both empty.
 */
using UnityEngine;

public class FlameWeapon : MonoBehaviour
{
    #region Unity methods
    void Start()
    {

    }

    void Update()
    {
    }
    #endregion
}
