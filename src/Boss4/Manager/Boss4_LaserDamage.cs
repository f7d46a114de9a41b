/*
 * Deals 100 damage to the player each time the player's collider enters this trigger.
 */
using UnityEngine;

namespace Boss4.Manager
{
[ RequireComponent(typeof(BoxCollider2D))]
public class Boss4_LaserDamage : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D collider){
		if(collider.CompareTag("Player"))
		{
			PlayerClient.instance.DecreaHealth(100);
		}
	}
}
}
