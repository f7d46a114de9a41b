/*
 * Component whose Start is empty, so it adds no behavior.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    void Start()
    {
        
    }
}
