/*
 * Provides a parameterless method that deactivates this game object.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    void autoDisable()
    {

        gameObject.SetActive(false);
    }
}
