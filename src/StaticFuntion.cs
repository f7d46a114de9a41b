/*
 * Keeps the player's gold, gems, stars and tickets in PlayerPrefs, shows them in on-screen labels,
 * and offers shared helpers for sprites, scene loading, shuffling and particle triggers. Awake
 * stores the first instance in the static _instance, and the static Set methods read their labels
 * from it, so a StaticFuntion must be awake before any of them runs. On the first run Awake grants
 * starting currency, boxes, ships and items. Start then saves First_play as 1, so later runs take
 * the other branch, which adds zero only to refresh the labels. Every setter adds to the stored
 * amount rather than replacing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VELDANIA;
using DataXMl;
using UnityEngine.Purchasing;
using System.Linq;

public class StaticFuntion : MonoBehaviour
{
	public Text txt_gold;
	public Text txt_gem;
	public Text txt_star;
	public Text txt_ticket;
	public GameObject BlackPanel, BlackPanelGameMode;
	/// <summary>
	/// Only the first StaticFuntion to wake is stored here; a later one leaves it unchanged, so
	/// static calls go to that first object.
	/// </summary>
	public static StaticFuntion _instance;
	public RectTransform gold_icon, gem_icon, star_icon;
	public GameObject gold_effect, gem_effect;
	public Transform ContentTabGold, ContentTabGem, ContentTabPack;
	public GameObject _particle_gold, _particle_gem;
	public Animator txt_gold_animator, txt_gem_animator;

	public Sprite sprite_heapGold, sprite_heapGem, sprite_commonbox, sprite_epicbox;
	public Sprite sprite_x3upgrade, sprite_shield, sprite_bomb, sprite_double_coin, sprite_double_health, sprite_magnet, sprite_ticket, sprite_star;
	public Sprite sprite_iconGold, sprite_iconGem, sprite_Card_HAWK, sprite_Card_TANKER, sprite_Card_KAME;

	public GameObject LoadingBlockAll;

	private Coroutine _coroutineCheckGold, _coroutineCheckGem;

    private void Awake()
    {
        if (_instance == null)
			_instance = this;
		
		// GetInt returns 0 for a key that was never saved, so a fresh install takes this branch;
		// the key is only written in Start.
		if (PlayerPrefs.GetInt("First_play") == 0)
		{
			SetGold(20000);
			SetGem(200);
			SetStar(0);
			SetTicket(2);
			PlayerPrefs.SetInt("commonbox", 2);
			PlayerPrefs.SetInt("epicbox", 1);
			PlayerPrefs.SetInt("StatusUpgradeMainShip0", 1);
			PlayerPrefs.SetInt("StatusUpgradeMainShip1", 1);
			PlayerPrefs.SetInt("StatusUpgradeTiniShip0", 1);
			PlayerPrefs.SetInt("StatusUpgradeTiniShip1", 1);
			PlayerPrefs.SetInt("QualityGraphic", 2);

			StaticVariable.firstPlay = true;

			//set vat pham mac dinh
			SetItemPrefs("x3upgrade", 1);
			SetItemPrefs("double_coin", 1);
			SetItemPrefs("magnet", 1);
			SetItemPrefs("double_health", 1);
			SetItemPrefs("shield", 1);
			SetItemPrefs("bomb", 1);
		}
		else
		{
			// Adding zero leaves each stored value as it is and just pushes it into the labels.
			SetGold(0);
			SetGem(0);
			SetStar(0);
			SetTicket(0);

			StaticVariable.firstPlay = false;
		}
	}

	void Start ()
	{
		GuideLine.instance.StartGuideLine (1);
		PlayerPrefs.SetInt("First_play", 1);
	}

	#region Class methods
	/// <summary>
	/// Adds total to the stored gold, or spends it when total is negative, and shows the new sum if
	/// the label is assigned. It also restarts the label's scale animation from its first frame.
	/// Example: with 500 stored, SetGold(-200) stores and shows 300. The animator must be assigned
	/// whenever the label is.
	/// </summary>
	public static void SetGold(int total)
	{
		PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + total);
		if (_instance.txt_gold != null)
		{
			_instance.txt_gold.SetString(PlayerPrefs.GetInt("gold").ToString());
			_instance.txt_gold_animator.Play("scale", 0, 0f);
		}
	}

	/// <summary>
	/// Works like SetGold, using the gem label and the gem animator.
	/// </summary>
	public static void SetGem(int total)
	{
		PlayerPrefs.SetInt("gem", PlayerPrefs.GetInt("gem") + total);
		if (_instance.txt_gem != null)
		{
			_instance.txt_gem.SetString(PlayerPrefs.GetInt("gem").ToString());
			_instance.txt_gem_animator.Play("scale", 0, 0f);
		}
	}

	/// <summary>
	/// The star and ticket setters add in the same way but play no animation.
	/// </summary>
	public static void SetStar(int total)
	{
		PlayerPrefs.SetInt("star", PlayerPrefs.GetInt("star") + total);
		if (_instance.txt_star != null)
		{
			_instance.txt_star.SetString(PlayerPrefs.GetInt("star").ToString());
		}
	}

	public static void SetTicket(int total)
	{
		PlayerPrefs.SetInt("ticket", PlayerPrefs.GetInt("ticket") + total);
		if (_instance.txt_ticket != null)
		{
			_instance.txt_ticket.SetString(PlayerPrefs.GetInt("ticket").ToString());
		}
	}

	public static int GetGold()
	{
		return PlayerPrefs.GetInt("gold");
	}

	public static int GetGem()
	{
		return PlayerPrefs.GetInt("gem");
	}

	public static int GetStar()
	{
		return PlayerPrefs.GetInt("star");
	}

	public static int GetTicket()
	{
		return PlayerPrefs.GetInt("ticket");
	}

	/// <summary>
	/// Adds to a counter under any key, such as an item name. An unsaved key starts from 0, so the
	/// default call grants one item.
	/// </summary>
	public static void SetItemPrefs(string keyprefs, int total = 1)
	{
		PlayerPrefs.SetInt(keyprefs, PlayerPrefs.GetInt(keyprefs) + total);
	}

	/// <summary>
	/// Takes the gold effect from SimplePool at startPos and sets its destination to the gold icon
	/// and its amount before calling RunEffect, so the effect starts with both.
	/// </summary>
	public void InstanceGoldEffect(Vector3 startPos, int totalGold)
	{
		GameObject particle_gold = SimplePool.Spawn(gold_effect, startPos, Quaternion.identity);
		particle_gold.GetComponent<GoldGemEffect>().destination = gold_icon;
		particle_gold.GetComponent<GoldGemEffect>().totalGoldAdded = totalGold;
		particle_gold.GetComponent<GoldGemEffect>().RunEffect();
	}

	public void InstanceGemEffect(Vector3 startPos, int totalGem)
	{
		GameObject particle_gold = SimplePool.Spawn(gem_effect, startPos, Quaternion.identity);
		particle_gold.GetComponent<GoldGemEffect>().destination = gem_icon;
		particle_gold.GetComponent<GoldGemEffect>().totalGemAdded = totalGem;
		particle_gold.GetComponent<GoldGemEffect>().RunEffect();
	}

    /// <summary>
    /// Returns the direction from vec1 toward vec2 in degrees, measured from the positive x axis,
    /// from -180 to 180. Example: (0,0) to (0,1) gives 90, and (0,0) to (-1,0) gives 180.
    /// </summary>
    public static float GetAngle2Vector(Vector2 vec1, Vector2 vec2)
	{
		return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Stores the target scene in Loading.TargetSceneName before opening the loading scene that
	/// matches the current play mode, so that scene knows what to load next.
	/// </summary>
	public static void LoadSceneName(string scenename)
	{
		Loading.TargetSceneName = scenename;
        if (StaticVariable.playmode == PlayMode.PVP_MODE)
        {
           SceneManager.LoadScene("LoadingPVP");
        }
		else if(StaticVariable.playmode == PlayMode.ARENA)
		{
			SceneManager.LoadScene("LoadingARENA");
		}
        else
        {
			SceneManager.LoadScene("Loading");
        }
    }

    /// <summary>
    /// Waits one second and ends; the gem version does the same.
    /// </summary>
    public IEnumerator CheckNotifyUpgradeGold()
	{
        yield return new WaitForSeconds(1f);
	}

    public IEnumerator CheckNotifyUpgradeGem()
	{
        yield return new WaitForSeconds(1f);
	}

    /// <summary>
    /// Compares the name with each known key in turn and returns the matching inspector sprite, or
    /// null when nothing matches. A name containing cardmainship uses the number after that prefix
    /// as an index into SpriteVELDANIAManager's card sprites. Example: cardmainship3 gives index 3.
    /// A suffix that is not a number makes int.Parse throw.
    /// </summary>
    public Sprite GetSpriteByName(string sprite_name)
    {
		Sprite sprite_load = null;

		if (sprite_name == "gold")
			sprite_load = sprite_iconGold;
		
		if (sprite_name == "gem")
			sprite_load = sprite_iconGem;

		if (sprite_name == "x3upgrade")
			sprite_load = sprite_x3upgrade;

		if (sprite_name == "double_coin")
			sprite_load = sprite_double_coin;

        if (sprite_name == "magnet")
            sprite_load = sprite_magnet;

        if (sprite_name == "double_health")
            sprite_load = sprite_double_health;

        if (sprite_name == "shield")
            sprite_load = sprite_shield;

        if (sprite_name == "bomb")
            sprite_load = sprite_bomb;

		if (sprite_name == "commonbox")
			sprite_load = sprite_commonbox;
		
        if (sprite_name == "epicbox")
            sprite_load = sprite_epicbox;

        if (sprite_name == "star")
            sprite_load = sprite_star;

        if (sprite_name == "ticket")
            sprite_load = sprite_ticket;

        if (sprite_name == "heapGold")
            sprite_load = sprite_heapGold;

        if (sprite_name == "heapGem")
            sprite_load = sprite_heapGem;

		if (sprite_name.Contains("cardmainship"))
		{
			sprite_load = SpriteVELDANIAManager.instance.spriteCardMainShip[int.Parse(sprite_name.Substring("cardmainship".Length, sprite_name.Length - "cardmainship".Length))];
		}

		return sprite_load;
    }

	/// <summary>
	/// Finds every object tagged ParticleTrigger and puts targetCollider into trigger slot index of
	/// its particle system. It only fills a slot that is empty, so colliders already placed there
	/// stay. Each tagged object is expected to carry a ParticleSystem.
	/// </summary>
	public static void AddColliderToParticleTrigger(Collider2D targetCollider, int index)
	{
		GameObject[] arrPaticleTrigger = GameObject.FindGameObjectsWithTag(Tags.ParticleTrigger);
		ParticleSystem particalTrigger = null;
		for (int j = 0; j < arrPaticleTrigger.Length; j++)
		{
			particalTrigger = arrPaticleTrigger[j].GetComponent<ParticleSystem>();
			if (particalTrigger.trigger.GetCollider(index) == null)
			{
				particalTrigger.trigger.SetCollider(index, targetCollider);
			}
		}
	}
	/// <summary>
	/// Shuffles in place. Each pass picks a random element among the first _totalLength, appends a
	/// copy to the end and removes the original, so the unshuffled front shrinks by one while Count
	/// stays the same. Example: [A,B,C] with pick 1 becomes [A,C,B], then pick 0 gives [C,B,A];
	/// with one element left the loop stops.
	/// </summary>
	public static void ShuffleList<T>(ref List<T> _list)
	{
		int _totalLength = _list.Count;

		int randomIndex = 0;
		while (_totalLength > 1)
		{
			randomIndex = UnityEngine.Random.Range(0, _totalLength);
			_list.Add(_list[randomIndex]);
			_list.RemoveAt(randomIndex);

			_totalLength--;
		}
	}

	/// <summary>
	/// Shuffles a list copy and assigns a new array to the caller's variable, which is why the
	/// parameter is ref. Other references to the old array keep the old order.
	/// </summary>
	public static void ShuffleArray<T>(ref T[] _array)
	{
		List<T> tempList = _array.ToList();
		ShuffleList<T>(ref tempList);
		_array = tempList.ToArray();
	}

	/// <summary>
	/// Returns a new array one element longer; the array passed in is not changed.
	/// </summary>
	public static T[] AddObjectToArray<T>(T[] _array, T objectAdd)
	{
		List<T> tempList = _array.ToList();
		tempList.Add(objectAdd);
		return tempList.ToArray();
	}

	public static int getLastLevelDone()
	{
		return XMLManager.GetInstance ().getLastLevelDone ();
	}

	/// <summary>
	/// Builds a comma-separated list of the main ship indexes 0 to 9 whose upgrade status is above
	/// 0, then drops the trailing comma. Example: ships 0 and 1 active, as set on the first run,
	/// give "0,1". With none active the string is empty and Remove gets -1, which throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static string getAllActiveMainShip()
	{
		string strReturn = string.Empty;
		for(int i = 0; i < 10; i++)
		{
			if(PlayerPrefs.GetInt("StatusUpgradeMainShip" + i) > 0)
			{
				strReturn += (i.ToString() + ",");
			}
		}
		strReturn = strReturn.Remove(strReturn.Length - 1); // remove ',' at last string

		return strReturn;
	}

	/// <summary>
	/// Works the same way for tiny ships 0 to 3.
	/// </summary>
	public static string getAllActiveTinyShip()
	{
		string strReturn = string.Empty;
		for(int i = 0; i < 4; i++)
		{
			if(PlayerPrefs.GetInt("StatusUpgradeTiniShip" + i) > 0)
			{
				strReturn += (i.ToString() + ",");
			}
		}
		strReturn = strReturn.Remove(strReturn.Length - 1); // remove ',' at last string

		return strReturn;
	}

    #endregion
}
