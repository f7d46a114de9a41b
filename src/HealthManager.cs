/*
 * Base health component with a default of 100 and a virtual damage hook that does nothing here.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour
{

    [HideInInspector]
    public int health = 100;
    public Transform healthbar;
    public bool HideHealthBar;
	void Start () {
		
	}
	
    void OnEnable () {
        
    }

    public virtual void DecreaHealth(int bullet_damage)
    {
        
    }
}
