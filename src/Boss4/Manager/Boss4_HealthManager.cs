/*
 * Holds the health of one Boss4 weapon part, scales its health bar, flashes its sprites on each
 * hit, and at zero health plays destruction effects, drops loot and calls the listener's
 * OnDestroyWeapon. Awake sets the starting health from CalculateHealth, based on play mode, level
 * and difficulty. Weapons register themselves through registerListener in their own Awake. Only
 * one listener is kept, so a later registration replaces an earlier one. After health reaches
 * zero, isHurt is cleared and further damage is ignored.
 */
using System.Collections;
using UnityEngine;

namespace Boss4.Manager
{
public class Boss4_HealthManager : HealthManager {
 
	public IBoss4 WeaponListesner;

	public SpriteRenderer[] _renderer;

	public int BaseHealth;
	/// <summary>
	/// Kept as a float so health/StartHealth is a float division for the bar scale instead of an
	/// integer one.
	/// </summary>
	float StartHealth;
	Transform healthBar_tranform;
	protected YieldInstruction EndOfFrame = new WaitForEndOfFrame();

	public bool bSpawnHealth;
	public GameObject _burnEffect;

	Color InColor = Color.white;
	Color OutColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	float transitionInDuration = 0.1f;
	float transitionOutDuration = 0.2f;
	/// <summary>
	/// True when no flash is running; TakeDamageEffect only starts a new flash while this is true.
	/// </summary>
	bool transitionColorDone = true;

	/// <summary>
	/// Cleared once health reaches zero and never set back in this class, so the destruction path
	/// runs at most once.
	/// </summary>
	bool isHurt = true;
	public float ratioHealth =1;
	
	void Awake () 
	{
		// Relies on the health bar hierarchy: the scaled bar is the first child of the first child
		// of healthbar.
		healthBar_tranform = healthbar.GetChild(0).GetChild(0);
		BaseHealth = CalculateHealth(BaseHealth);

		health = BaseHealth;
		StartHealth = BaseHealth;
	}
	/// <summary>
	/// In endless mode, the input is ignored: 18000 grows by 3% per second since the level started,
	/// times ratioHealth. For example, 100 s in with ratioHealth 1 gives 18000 × 4 = 72000. Arena
	/// mode triples the input. Otherwise, BossUtil adjusts it by level and difficulty, and then
	/// difficulty 1 or 2 multiplies it further.
	/// </summary>
	private int CalculateHealth(int _health)
	{
		if(StaticVariable.playmode == PlayMode.ENDLESS) 
		{
			_health = Mathf.RoundToInt(18000f);
			_health = Mathf.RoundToInt(_health*(1+0.03f*(Time.time - LevelManager.instance.timestartLevel))*ratioHealth);
			return _health;
		}
		if(StaticVariable.playmode == PlayMode.ARENA)
		{
			return _health = _health * 3;
		}
		_health = BossUtil.adjustHealthGun(_health,StaticVariable.Selected_Level,StaticVariable.Choose_difficultly);
		switch(StaticVariable.Choose_difficultly){
			case 1:{
				// The cast truncates; for example, 1001 becomes 1501, not 1501.5.
				_health  = (int)(_health*1.5f);
				break;
			}	
			case 2:{
				_health  = (int)(_health*2.5f);
				break;

			}	
			default:
			{
				break;
			}	
		}
		return _health;
	}
	void Start () 
	{
		healthBar_tranform.localScale = Vector3.one;
	}

	public override void DecreaHealth(int bullet_damage)
	{
		if(!isHurt) 
		{
			return;
		}
		health -= bullet_damage;

		if(!healthbar.gameObject.activeSelf)
		{
			healthbar.gameObject.SetActive(true);
		}
		// For example, 600 health left of a 1000 start sets the bar's x scale to 0.6.
		healthBar_tranform.localScale = new Vector3(health/StartHealth, 1,1);
		TakeDamageEffect();
		if(health <= 0)
		{
			isHurt = false;
			// Without a registered listener, health can reach zero with no effects, loot or hidden
			// bar.
			if(WeaponListesner != null)
			{
				healthbar.gameObject.SetActive(false); // hidden on healthbar
				DestroyEffect();
				WeaponListesner.OnDestroyWeapon();
			}
		}
	}

	void TakeDamageEffect()
	{
		// A hit that lands mid-flash does not restart it; a new flash starts only after the
		// previous grey-out finishes.
		if(transitionColorDone)
		{
			StopAllCoroutines();
			StartCoroutine(transition_InColor());
		}
	}
	void DestroyEffect()
	{
		CameraShake.instance.Shake();
		if(_burnEffect != null) _burnEffect.SetActive(true);

		GeneralData.instance.SpawnExplosion("Explosion_Medium",transform.position);

		if(bSpawnHealth)
		{
			GeneralData.instance.SpawnItems(transform.position,ItemManager.ItemType.health);
		}
		else
		{
			// Only when bSpawnHealth is false; Random.Range(0,100) < 10 gives a 10% chance.
			if(Random.Range(0,100) < 10) SpawnRandomItem();
		}
		//Drop golds
		switch(StaticVariable.Choose_difficultly)
		{
			case 0:{
				GeneralData.instance.SpawnGolds(transform.position,0,6,10);
				GeneralData.instance.SpawnGolds(transform.position,1,3,6);
				break;
			}
			case 1:{
				GeneralData.instance.SpawnGolds(transform.position,0,8,15);
				GeneralData.instance.SpawnGolds(transform.position,1,5,9);
				break;
			}
			case 2:{
				GeneralData.instance.SpawnGolds(transform.position,0,8,15);
				GeneralData.instance.SpawnGolds(transform.position,1,5,9);
				GeneralData.instance.SpawnGolds(transform.position,2,4,8);
				break;
			}
		}
		
	}

	void SpawnRandomItem()
	{
		// The integer Range excludes its max, so cases 1 to 5 are equally likely.
		switch(Random.Range(1,6))
		{
			case 1:{

				// The float overload is used because one bound is a float, so the item lands up to
				// 1 unit from the part on each axis.
				SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9],new Vector3(transform.position.x + Random.Range(-1,1f),transform.position.y + Random.Range(-1,1f),0),Quaternion.identity);
				break;
			}
			case 2:{
				
				SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[Random.Range(0,GeneralData.instance.MainShipPossible.Count)]],new Vector3(transform.position.x + Random.Range(-1,1f),transform.position.y + Random.Range(-1,1f),0),Quaternion.identity);
				break;
			}
			case 3:{

				SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[Random.Range(0,GeneralData.instance.TinyShipPossible.Count)]],new Vector3(transform.position.x + Random.Range(-1,1f),transform.position.y + Random.Range(-1,1f),0),Quaternion.identity);	
				break;
			}
			case 4:{

				SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8],new Vector3(transform.position.x + Random.Range(-1,1f),transform.position.y + Random.Range(-1,1f),0),Quaternion.identity);	
				break;
			}
			case 5:{

				SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11],new Vector3(transform.position.x + Random.Range(-1,1f),transform.position.y + Random.Range(-1,1f),0),Quaternion.identity);	
				break;
			}
		}
	}
	IEnumerator transition_InColor()
	{
		// Marks a flash as running and then yields once, because a yielded non-instruction object
		// waits one frame.
		yield return transitionColorDone = false;
		float t = 0;
		while(t < 1f)
		{
			// With a 0.1 s duration, t rises about 10 per second, so the sprites go from grey to
			// white in roughly 0.1 s.
			t += Time.deltaTime*(1/transitionInDuration);
			for(int i = 0; i < _renderer.Length; i++)
			{
				_renderer[i].color = Color.Lerp(OutColor,InColor, t);
			}
			yield return EndOfFrame;
		}
		// Yielding the nested enumerator runs the grey-out to completion before this coroutine
		// ends.
		yield return transition_OutColor();
	}
	IEnumerator transition_OutColor()
	{
		float t = 0;
		while(t < 1f)
		{
			t += Time.deltaTime*(1/transitionOutDuration);
			for(int i = 0; i < _renderer.Length; i++)
			{
				_renderer[i].color = Color.Lerp(InColor, OutColor, t);
			}
			yield return EndOfFrame;
		}
		// The sprites stay at OutColor after this; setting the flag lets the next hit start a new
		// flash.
		yield return transitionColorDone = true;
	}
	
	public void registerListener(IBoss4 listener){
		WeaponListesner = listener;
	}
}
}
