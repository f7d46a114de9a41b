/*
 * Logs a fixed debug message on each particle collision with this object.
 */
using UnityEngine;

public class testParticleCollision : MonoBehaviour
{
    void OnParticleCollision(GameObject other)
    {
        Debug.Log("triiiiiiiiiiiiiiiiiiiii");
    }
}
