/*
 * Pooled missile body: each enable shows the renderer, turns on the collider and sets a constant
 * velocity of speed units per second along the missile's -up axis.
 */
using UnityEngine;
using System.Collections;
using Boss4.Manager;

public class Missile_boss5 : MonoBehaviour {
    private Transform m_trasform;
    public GameObject _renderer;
    public Rigidbody2D _rigid;
    public Collider2D _collider;
    public GameObject _explosion;
    public float speed;
    public float lifeTime;
	void Awake () {
        m_trasform = transform;
	}
	
	void OnEnable () {
        _renderer.SetActive(true);
        _collider.enabled = true;
        // The direction comes from the rotation the missile was spawned with, so spawners aim it
        // by setting that rotation.
        _rigid.velocity= m_trasform.up * -speed;
	}
	
	void OnDisable () {
	}
	IEnumerator Time()
	{
        _renderer.SetActive(false);
        _collider.enabled = false;
        yield return new WaitForSeconds(lifeTime);
        
	}
}
