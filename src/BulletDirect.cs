/*
 * Flies an enemy bullet straight along its up direction and hurts the player or the support ship
 * on contact. The bullet returns itself to the pool after a hit or when lifeTime runs out. Its
 * damage is picked by difficulty each time it is enabled.
 */
using UnityEngine;
using System.Collections;
using VELDANIA.App.Enemys;

public class BulletDirect : MonoBehaviour {
	public float speed = 9f;
	public float lifeTime;

	private Rigidbody2D _rigibody;
	private TrailRenderer _trail;

    /// <summary>
    /// Set by ResetParameter from one of the three damage fields. If the difficulty matches no
    /// case, the previous value is kept, which starts at 0.
    /// </summary>
    private int BulletDamage;
    public int Damage_Normal;
    public int Damage_Hard;
    public int Damage_Crazy;

	void Awake () {
		_rigibody = GetComponent<Rigidbody2D> ();
		_trail = GetComponentInChildren<TrailRenderer> ();
	}

	protected virtual void OnEnable () {
        // Damage is chosen before the bullet starts moving, so a pooled bullet reused under a new
        // difficulty uses that difficulty's damage.
        ResetParameter();
        _rigibody.velocity = transform.up * speed;
		// Lifetime timer; it despawns the bullet if it hits nothing within lifeTime seconds.
		StartCoroutine (delayDeSpawn (lifeTime));
	}

	protected virtual void OnTriggerEnter2D (Collider2D _other){
        if (_other.tag == "Player"){
            PlayerClient.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(this.gameObject);
        }else if (_other.tag == "SupportShip"){
            SupportShip.instance.DecreaHealth(BulletDamage);
            GeneralData.instance.SpawnExplosion("Explosion_Spark", transform.position);
            SimplePool.Despawn(this.gameObject);
        }
    }

	IEnumerator delayDeSpawn(float delaytime)
	{
		yield return new WaitForSeconds(delaytime);
		SimplePool.Despawn(this.gameObject);
	}

	protected virtual void OnDisable () {
		// Stops the old lifetime timer so a reused bullet is not despawned early by a timer from
		// its last use.
		StopAllCoroutines ();
		_rigibody.velocity = Vector2.zero;
		// The trail is cleared so a reused bullet does not draw a streak from where it was
		// despawned.
		if(_trail!=null)
			_trail.Clear ();
	}

    void ResetParameter()
    {
        switch (StaticVariable.Choose_difficultly)
        {
            case StaticVariable.DifficultlyType.Normal:
                BulletDamage = Damage_Normal;
                break;
            case StaticVariable.DifficultlyType.Hard:
                BulletDamage = Damage_Hard;
                break;
            case StaticVariable.DifficultlyType.Crazy:
                BulletDamage = Damage_Crazy;
                break;
        }
    }
}
