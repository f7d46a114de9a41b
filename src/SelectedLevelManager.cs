/*
 * Drives the level-select screen: it shows each level's lock and star state, tracks the selected
 * level and difficulty, manages the six pre-battle support items, and loads the battle scene.
 * Awake caches UI references and parses the saved level data into dataLevels. Start then draws the
 * map, restores the selection and tutorial hands, refreshes item counts, and may jump straight
 * into a battle. The selected level, difficulty, play mode and item-use flags are passed to the
 * battle scene through StaticVariable. ContentAllLevel's children from index 2 on are the level
 * nodes, so level n (zero-based) is always child n+2.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DataXMl;
using PackOne_part_1;
using UnityEngine.Networking;
using Facebook.Unity;
using Assets.Scripts.Database.Model;
using System.Threading.Tasks;
using VELDANIA.Common;

/// <summary>
/// Also implements IDevice, whose callbacks at the end of the class are empty here.
/// </summary>
public class SelectedLevelManager : MonoBehaviour, IDevice
{
	/// <summary>
	/// Highlight moved onto the chosen level node; its x position also decides where the map
	/// scrolls in Start.
	/// </summary>
	public GameObject SelectedEffect;
	/// <summary>
	/// Children 0 and 1 are not levels; child 2 is level 0, child 3 is level 1, and so on.
	/// </summary>
	public Transform ContentAllLevel;
	/// <summary>
	/// Six item slots in the order double health, magnet, double coin, booster, bomb, shield. Under
	/// each slot, child 1 holds the count label and child 2 is the "selected" marker.
	/// </summary>
	public Transform ContentAllItem;
	public static SelectedLevelManager instance;
	public GameObject DialogBuyItem;
	/// <summary>
	/// Slot index remembered so a purchase confirmed in the buy dialog can select that same item
	/// afterwards.
	/// </summary>
	private int item_lastclick;
	public Transform MissionBar;
	public RectTransform ContentMap;
	/// <summary>
	/// Starts at 0, so the first LevelNumber(0) call is not skipped by the repeat check.
	/// </summary>
	private int last_clickPlanet = 0;
	public GameObject DialogRequireStarUnlock;
	public GameObject DialogComingSoon;
	private Text txt_levelrequirestar;
	private Text txt_currentstar;
	public GameObject bt_RemoveAds;
	/// <summary>
	/// Static, so it survives scene reloads within one session; it is cleared after the first
	/// Start.
	/// </summary>
	public static bool firstPlay = true;
	public GameObject HandTouchBattle;
	public GameObject HandTouchStart;
	public GameObject HandTouchShop;
	public GameObject HandButtonUpgrade;
	public GameObject HandUpgradeShip;
	private XmlDocument xmlDoc_prefs = new XmlDocument();
	/// <summary>
	/// Parsed level save (unlock flag, chosen difficulty, per-difficulty star completion and
	/// rewards), indexed by zero-based level.
	/// </summary>
	DataLevel.RootData dataLevels = null;

	Text[] missionBar_txt_des = new Text[3];
	Text[] missionBar_txt_totalReward = new Text[3];
	GameObject[] missionBar_circle = new GameObject[3];
	bool showHandUpgrade;
	bool showHandShop;
	/// <summary>
	/// Order matters: GetUIComponent wires the level buttons and LoadLevelData fills dataLevels
	/// before Start reads it.
	/// </summary>
	void Awake()
	{
		instance = this;
		if(PlayerPrefs.GetInt("removeads") == 1)
		{
			bt_RemoveAds.SetActive(false);
		}
		
		GetUIComponent();
		LoadLevelData();
	}

	/// <summary>
	/// Clears every item-use flag, so a flag from the previous battle cannot carry into the next
	/// one.
	/// </summary>
	void Start()
	{
		StaticVariable.bUsedBomd = false;
		StaticVariable.bUsedShield = false;
		StaticVariable.bUsedBooster = false;
		StaticVariable.bUsedDoubleCoin = false;
		StaticVariable.bUsedDoubleHealth = false;
		StaticVariable.bUsedMagnet = false;
		// On first play or after a new unlock, this also calls LevelNumber on each unlocked level,
		// leaving the last unlocked one selected. It must therefore run before firstPlay is
		// cleared.
		SetLevelDataToUI();
		if(StaticVariable.UnlockNewLevel == false)
			LevelNumber(StaticVariable.Selected_Level-1);
		StaticVariable.UnlockNewLevel = false;
		// Scrolls the map by the highlight's x position. For example, a highlight at x 1200 sets
		// the map x to 540 - 1200 = -660.
		ContentMap.anchoredPosition = new Vector2(540 - SelectedEffect.GetComponent<RectTransform>().anchoredPosition.x,ContentMap.anchoredPosition.y);

		// These labels must be cached before StartBattle below, because CheckLevelRequireStar
		// writes into them.
		txt_currentstar = DialogRequireStarUnlock.transform.GetChild(2).GetComponent<Text>();
		txt_levelrequirestar = DialogRequireStarUnlock.transform.GetChild(4).GetComponent<Text>();

		if(firstPlay)
		{
			firstPlay = false;
			// The tutorial hands on Battle and Start are shown only while the guide level is still
			// locked, and only on the first Start of a session.
			if(dataLevels.levels[GameConfig.LevelStopGuideTrain].unlock ==1)
			{
				HandTouchBattle.SetActive(false);
				HandTouchStart.SetActive(false);
			}
			else
			{
				HandTouchBattle.SetActive(true);
				HandTouchStart.SetActive(true);
			}
		}

		// The upgrade hand stays visible until the guide level is unlocked and the "GuideUpgrade"
		// pref is non-zero. The shop flag follows the same rule with "GuideShop".
		if(dataLevels.levels[GameConfig.LevelStopGuideTrain].unlock ==0 || PlayerPrefs.GetInt("GuideUpgrade") == 0)
		{
			HandButtonUpgrade.SetActive(true);
			showHandUpgrade = true;
			
		}
		else
			{
				HandButtonUpgrade.SetActive(false);
				showHandUpgrade = false;
			}

		if(dataLevels.levels[GameConfig.LevelStopGuideTrain].unlock ==0 || PlayerPrefs.GetInt("GuideShop") == 0)
		{
			showHandShop = true;
		}
		else
			 showHandShop = false;

		CheckTotalItem();
		// Restart and Next Level on the end screen come back here to start the selected level.
		if(StaticVariable.restartCurrentLevel || StaticVariable.playNextLevel)
		{
			StaticVariable.restartCurrentLevel = false;
			StaticVariable.playNextLevel = false;
			StartBattle();
		}
	}


	void UnLockToLevel()
	{
		// Marks the first 52 levels unlocked with star 1 complete on every difficulty, then saves.
		// levels must hold at least 52 entries.
		for(int i=0;i<52;i++)
		{
			dataLevels.levels[i].unlock = 1;
			dataLevels.levels[i].Normal.star1.complete = 1;
			dataLevels.levels[i].Hard.star1.complete = 1;
			dataLevels.levels[i].Crazy.star1.complete = 1;
			
		}
		SaveLevelData();
	}
	public void ShowHandUpgrade()
	{
		
	}
	public void ShowHandShop()
	{
		
	}

	public void HideHandUpgrade(int currentShip)
	{
		
	}

	/// <summary>
	/// Writes the difficulty choice into the selected level's entry and saves the whole level data.
	/// Selected_Level is one-based, hence the -1.
	/// </summary>
	public void SaveDifficultlyLevel()
	{
		dataLevels.levels[StaticVariable.Selected_Level-1].lastChooseDifficult = StaticVariable.Choose_difficultly;
		SaveLevelData();
	}

	/// <summary>
	/// Restores the level's last difficulty and updates the buttons. A stored value outside 0–2
	/// still sets Choose_difficultly but triggers no button update.
	/// </summary>
	void GetDifficultlyLevel()
	{
		int currentLevel = dataLevels.levels[StaticVariable.Selected_Level-1].lastChooseDifficult;
		StaticVariable.Choose_difficultly = currentLevel;

		switch(currentLevel)
		{
			case 0:
				ClickEvents._instance.ChooseDifficultly("normal");
			break;
			case 1:
				ClickEvents._instance.ChooseDifficultly("hard");
			break;
			case 2:
				ClickEvents._instance.ChooseDifficultly("crazy");
			break;
		}
	}

	/// <summary>
	/// Selects a zero-based level. For example, number 4 places the highlight on child 6 and sets
	/// Selected_Level to 5. Re-clicking the current level returns early, except for level 0, which
	/// is always reapplied.
	/// </summary>
	public void LevelNumber(int number)
	{
		if(last_clickPlanet == number && last_clickPlanet !=0)
			return;
		
		last_clickPlanet = number;
		SelectedEffect.GetComponent<RectTransform>().anchoredPosition = ContentAllLevel.GetChild(number+2).GetComponent<RectTransform>().anchoredPosition; 
		Image img = SelectedEffect.transform.GetChild(0).GetComponent<Image>();
		
		// The highlight is cyan when the node's child 2/0 is active and red when it is not.
		img.color = !ContentAllLevel.GetChild(number+2).GetChild(2).GetChild(0).gameObject.activeSelf ? Color.red : Color.cyan;
		
		StaticVariable.Selected_Level = number+1;

		GetDifficultlyLevel();
		// While hard's first star is incomplete, child 2 is shown only on the two crazy buttons;
		// once that star is earned, child 2 is hidden on all six buttons.
		if(dataLevels.levels[number].Hard.star1.complete ==0)
		{
			ClickEvents._instance.normal_1.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.hard_1.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.crazy_1.GetChild(2).gameObject.SetActive(true);
			ClickEvents._instance.normal_2.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.hard_2.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.crazy_2.GetChild(2).gameObject.SetActive(true);
		}
		else
		{
			ClickEvents._instance.normal_1.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.hard_1.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.crazy_1.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.normal_2.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.hard_2.GetChild(2).gameObject.SetActive(false);
			ClickEvents._instance.crazy_2.GetChild(2).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reads the bundled level text asset and lets XMLManager build the data under the "leveldata"
	/// key. SaveLevelData writes back under the same key.
	/// </summary>
	void LoadLevelData()
	{
		TextAsset ta = XMLManager.GetLevelData();
		dataLevels = XMLManager.GetInstance().LoadDataLevelMap(ta.text, "leveldata");
	}

	void SaveLevelData()
	{
		XMLManager.GetInstance().SaveDataLevelMap(dataLevels, "leveldata");
	}

	/// <summary>
	/// Each level node has child 0 and child 1 for the unlocked and locked looks. Child 3 holds
	/// three star groups: group 0's markers show Normal stars, group 1's show Hard stars, and group
	/// 2's show Crazy stars.
	/// </summary>
	void SetLevelDataToUI()
	{
		// check unlock or complete star number
		for(int index = 2;index<ContentAllLevel.childCount;index++)
		{
			int val = index -2;
			// A locked level gets only the locked look; all its star markers keep their prefab
			// state.
			if(dataLevels.levels[val].unlock ==0)
			{
				ContentAllLevel.GetChild(index).GetChild(1).gameObject.SetActive(true);
				ContentAllLevel.GetChild(index).GetChild(0).gameObject.SetActive(false);
			}
			else
			{
				if(firstPlay|| StaticVariable.UnlockNewLevel)
				{
					LevelNumber(index-2);
				}
				
				ContentAllLevel.GetChild(index).GetChild(1).gameObject.SetActive(false);
				ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).gameObject.SetActive(true);
				ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).gameObject.SetActive(true);

				ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
				ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(0).gameObject.SetActive(true);

				// Earning Normal star 1 activates group 1. Because CheckDifficultlyCanClick tests
				// group activity, this is what makes Hard selectable.
				if(dataLevels.levels[val].Normal.star1.complete == 0)
				{
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).gameObject.SetActive(true);
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(0).gameObject.SetActive(true);

					//normal 2
					if(dataLevels.levels[val].Normal.star1.complete == 0)
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(1).gameObject.SetActive(false);
					}
					else
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(1).gameObject.SetActive(true);
					}
					// normla 3
					if(dataLevels.levels[val].Normal.star2.complete == 0)
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(2).gameObject.SetActive(false);
					}
					else
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(2).gameObject.SetActive(true);
					}
					// normla 4
					if(dataLevels.levels[val].Normal.star3.complete == 0)
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(false);
					}
					else
					{
						ContentAllLevel.GetChild(index).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(true);
					}
				}

				// Without Hard star 1 the node's Hard and Crazy markers are left untouched and
				// group 2 (Crazy) is not activated.
				if(dataLevels.levels[val].Hard.star1.complete == 0)
				{
					continue;
				}
				ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).gameObject.SetActive(true);
				ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(0).gameObject.SetActive(true);
				// HARD
				if(dataLevels.levels[val].Hard.star1.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(1).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(1).gameObject.SetActive(true);
				}
				// hard 2
				if(dataLevels.levels[val].Hard.star2.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(2).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(2).gameObject.SetActive(true);
				}
				// hard 3
				if(dataLevels.levels[val].Hard.star3.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(true);
				}
				//CRAZY
				//crazy 1
				if(dataLevels.levels[val].Crazy.star1.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(1).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(1).gameObject.SetActive(true);
				}
				// crazy 2
				if(dataLevels.levels[val].Crazy.star2.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(2).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(2).gameObject.SetActive(true);
				}
				// crazy 3
				if(dataLevels.levels[val].Crazy.star3.complete == 0)
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(3).gameObject.SetActive(false);
				}
				else
				{
					ContentAllLevel.GetChild(index).GetChild(3).GetChild(2).GetChild(3).gameObject.SetActive(true);
				}
			}
		}
	}

	public void GetDataLevel(int currentlevel, int difficultly)
	{
	}

	/// <summary>
	/// Toggles a support item. Selecting an item enlarges the slot to 1.1 and hides its count;
	/// deselecting reverses that. Selecting an item whose count label reads "0" opens the buy
	/// dialog instead.
	/// </summary>
	public void ClickItem(int itemindex)
	{
		item_lastclick = itemindex;
		if(ContentAllItem.GetChild(itemindex).GetChild(2).gameObject.activeSelf)
		{
			AudioManager.instance.ClickEffect();
			ContentAllItem.GetChild(itemindex).GetChild(2).gameObject.SetActive(false);
			ContentAllItem.GetChild(itemindex).localScale = new Vector3(1,1,1);
			ContentAllItem.GetChild(itemindex).GetChild(1).gameObject.SetActive(true);
		}
		else
		{
			if(ContentAllItem.GetChild(itemindex).GetChild(1).GetChild(0).GetComponent<Text>().text == "0")
			{
				SetDialogBuyItem(itemindex);
				return;
			}
			AudioManager.instance.ClickEffect();
			ContentAllItem.GetChild(itemindex).GetChild(2).gameObject.SetActive(true);
			ContentAllItem.GetChild(itemindex).localScale = new Vector3(1.1f,1.1f,1);
			ContentAllItem.GetChild(itemindex).GetChild(1).gameObject.SetActive(false);
		}
		

	}
	

	/// <summary>
	/// Copies the stored item counts into the slot labels; the key order matches the slot indices
	/// 0–5.
	/// </summary>
	public void CheckTotalItem()
	{
		ContentAllItem.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("double_health").ToString());
		ContentAllItem.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("magnet").ToString());
		ContentAllItem.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("double_coin").ToString());
		ContentAllItem.GetChild(3).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("x3upgrade").ToString());
		ContentAllItem.GetChild(4).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("bomb").ToString());
		ContentAllItem.GetChild(5).GetChild(1).GetChild(0).GetComponent<Text>().SetString(PlayerPrefs.GetInt("shield").ToString());
	}

	/// <summary>
	/// In campaign mode, a star shortfall opens the unlock dialog and stops here. Items are
	/// consumed before the scene loads. For example, Selected_Level 5 loads scene "level5".
	/// </summary>
	public void StartBattle()
	{
		if(!ClickEvents._instance.ENDLESS.activeSelf && CheckLevelRequireStar())
			return;
		CheckItemBought();		
		if(ClickEvents._instance.ENDLESS.activeSelf)
		{
			StaticVariable.playmode = PlayMode.ENDLESS;
			FireBaseLogEvent.LogEventNoParameter("action_play_endless");
			StaticFuntion.LoadSceneName("levelEndless");
		}
		else
		{
			StaticVariable.playmode = PlayMode.CAMPAIGN_NORMAL;
			StaticFuntion.LoadSceneName("level"+StaticVariable.Selected_Level);
		}
		
	}

	 /// <summary>
	 /// Normalises the PvP level through CommonUtils before building the scene name, such as
	 /// "level3".
	 /// </summary>
	 public void LoadPvP()
    {
        StaticVariable.playmode = PlayMode.PVP_MODE;
        StaticVariable.LVL_PVP = CommonUtils.ValidateLevelPvP(StaticVariable.LVL_PVP);
        StaticFuntion.LoadSceneName(string.Format("level{0}", StaticVariable.LVL_PVP));
    }

	/// <summary>
	/// Fills the dialog's icon, title and price for the item index; an index outside 0–5 leaves the
	/// previous title and price. The price label is parsed back as an integer on purchase, so it
	/// must stay numeric.
	/// </summary>
	void SetDialogBuyItem(int item_index)
	{
		DialogBuyItem.SetActive(true);
		StaticFuntion._instance.BlackPanel.SetActive(true);
		DialogBuyItem.transform.GetChild(3).GetChild(0).GetComponent<Image>().sprite = VELDANIA.SpriteVELDANIAManager.instance.spriteSupportItem[item_index];
		switch(item_index)
		{
			case 0: // double health
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("DOUBLE HEALTH");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("7000");
			break;
			case 1: // magnet
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("SUPER MAGNET");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("5000");
			break;
			case 2: // double coin
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("DOUBLE GOLD");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("6000");
			break;
			case 3: // boost start
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("START BOOSTER");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("7000");
			break;
			case 4: // boom
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("SUPER BOOM");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("9000");
			break;
			case 5: // shield
				DialogBuyItem.transform.GetChild(2).GetComponent<Text>().SetString("SUPER SHIELD");
				DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().SetString("9000");
			break;
		}

	}

	/// <summary>
	/// On "ok", SetGold receives the negated price when gold covers it, and SetItemPrefs receives 3
	/// for the item. The counts are then refreshed so ClickItem finds a non-zero count and selects
	/// the item. Short gold leads to the gold tab instead. Action names other than "ok" and
	/// "cancel" do nothing.
	/// </summary>
	public void DialogBuyItemClickEvent(string action_name)
	{
		if(action_name == "ok")
		{
			int price = int.Parse(DialogBuyItem.transform.GetChild(5).GetChild(0).GetComponent<Text>().text);
			if(StaticFuntion.GetGold() >= price)
			{
				StaticFuntion.SetGold(-price);
				switch(item_lastclick)
				{
					case 0: // double health
						StaticFuntion.SetItemPrefs("double_health",3);
					break;
					case 1: // magnet
						StaticFuntion.SetItemPrefs("magnet",3);
					break;
					case 2: // double coin
						StaticFuntion.SetItemPrefs("double_coin",3);
					break;
					case 3: // boost start
						StaticFuntion.SetItemPrefs("x3upgrade",3);
					break;
					case 4: // boom
						StaticFuntion.SetItemPrefs("bomb",3);
						
					break;
					case 5: // shield
						StaticFuntion.SetItemPrefs("shield",3);
					break;
				}
				CheckTotalItem();
				DialogBuyItem.SetActive(false);
				StaticFuntion._instance.BlackPanel.SetActive(false);
				ClickItem(item_lastclick);
			}
			else
			{
				DialogBuyItem.SetActive(false);
				StaticFuntion._instance.BlackPanel.SetActive(false);
				ClickEvents._instance.ShowDialogGotoTabGold();
			}
	
		}
		else if (action_name == "cancel")
		{	
			DialogBuyItem.SetActive(false);
			StaticFuntion._instance.BlackPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Turns each slot's selected marker into a StaticVariable flag for the battle scene. Slots 0–3
	/// also pass -1 to SetItemPrefs and log an "action_use_item" event; bomb and shield only set
	/// their flags here.
	/// </summary>
	public void CheckItemBought()
	{
		if(ContentAllItem.GetChild(0).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedDoubleHealth = true;
			StaticFuntion.SetItemPrefs("double_health",-1);
			FireBaseLogEvent.LogEventStringParameter("action_use_item","item_type","double_health");
		}
		else
			StaticVariable.bUsedDoubleHealth = false;

		if(ContentAllItem.GetChild(1).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedMagnet = true;
			StaticFuntion.SetItemPrefs("magnet",-1);
			FireBaseLogEvent.LogEventStringParameter("action_use_item","item_type","magnet");
		}
		else
			StaticVariable.bUsedMagnet = false;

		if(ContentAllItem.GetChild(2).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedDoubleCoin = true;
			StaticFuntion.SetItemPrefs("double_coin",-1);
			FireBaseLogEvent.LogEventStringParameter("action_use_item","item_type","double_coin");
		}
		else
			StaticVariable.bUsedDoubleCoin = false;

		if(ContentAllItem.GetChild(3).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedBooster = true;
			StaticFuntion.SetItemPrefs("x3upgrade",-1);
			FireBaseLogEvent.LogEventStringParameter("action_use_item","item_type","x3_upgrade");
		}
		else
			StaticVariable.bUsedBooster = false;


		if(ContentAllItem.GetChild(4).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedBomd = true;
		}
		else 
			StaticVariable.bUsedBomd = false;

		if(ContentAllItem.GetChild(5).GetChild(2).gameObject.activeSelf)
		{
			StaticVariable.bUsedShield = true;
		}
		else 
			StaticVariable.bUsedShield = false;

	}

	/// <summary>
	/// A difficulty can be chosen when the star group with that index is active on the selected
	/// node. Selected_Level+1 equals the zero-based level + 2, the node's child index.
	/// </summary>
	public bool CheckDifficultlyCanClick(int choosedifficultly)
	{
		if(ContentAllLevel.GetChild(StaticVariable.Selected_Level+1).GetChild(3).GetChild(choosedifficultly).gameObject.activeSelf == true)
			return true;
		return false;
	}

	// missionBar
	
	public void CheckStatusMission()
	{
		LocalizeString.SetLocalizeStringByKey("home_level_quest_1", missionBar_txt_des[0], "Passed level", true);
		LocalizeString.SetLocalizeStringByKey("home_level_quest_2", missionBar_txt_des[1], "Kill all enemies", true);
		LocalizeString.SetLocalizeStringByKey("home_level_quest_3", missionBar_txt_des[2], "Undamaged", true);

		switch(StaticVariable.Choose_difficultly)
		{
			case 0:
				missionBar_txt_totalReward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star1.rewardGold.ToString());
				missionBar_txt_totalReward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star2.rewardGold.ToString());
				missionBar_txt_totalReward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star3.rewardGold.ToString());

				missionBar_circle[0].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star1.complete ==0);
				missionBar_circle[1].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star2.complete ==0);
				missionBar_circle[2].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Normal.star3.complete ==0);
			break;
			case 1:
				missionBar_txt_totalReward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star1.rewardGold.ToString());
				missionBar_txt_totalReward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star2.rewardGold.ToString());
				missionBar_txt_totalReward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star3.rewardGold.ToString());

				missionBar_circle[0].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star1.complete ==0);
				missionBar_circle[1].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star2.complete ==0);
				missionBar_circle[2].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Hard.star3.complete ==0);
			break;
			case 2:
				missionBar_txt_totalReward[0].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star1.rewardGold.ToString());
				missionBar_txt_totalReward[1].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star2.rewardGold.ToString());
				missionBar_txt_totalReward[2].SetString(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star3.rewardGold.ToString());

				missionBar_circle[0].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star1.complete ==0);
				missionBar_circle[1].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star2.complete ==0);
				missionBar_circle[2].SetActive(dataLevels.levels[StaticVariable.Selected_Level-1].Crazy.star3.complete ==0);
			break;
		}
	}

	/// <summary>
	/// Each mission row keeps its circle at child 2, description at child 3 and reward at child 4.
	/// </summary>
	void GetUIComponent()
	{
		missionBar_txt_des[0] = MissionBar.GetChild(0).GetChild(3).GetComponent<Text>();
		missionBar_txt_des[1] = MissionBar.GetChild(1).GetChild(3).GetComponent<Text>();
		missionBar_txt_des[2] = MissionBar.GetChild(2).GetChild(3).GetComponent<Text>();

		missionBar_txt_totalReward[0] = MissionBar.GetChild(0).GetChild(4).GetComponent<Text>();
		missionBar_txt_totalReward[1] = MissionBar.GetChild(1).GetChild(4).GetComponent<Text>();
		missionBar_txt_totalReward[2] = MissionBar.GetChild(2).GetChild(4).GetComponent<Text>();

		missionBar_circle[0] = MissionBar.GetChild(0).GetChild(2).gameObject;
		missionBar_circle[1] = MissionBar.GetChild(1).GetChild(2).gameObject;
		missionBar_circle[2] = MissionBar.GetChild(2).GetChild(2).gameObject;


		// set up content
		for(int i=2;i<ContentAllLevel.childCount;i++)
		{
			// A fresh local per iteration, so each button's lambda keeps its own level index;
			// capturing the shared loop variable i would give every button the final value.
			int intdex = i-2;
			Text txtLevel = null;
			// The null locals only serve as receivers for these extension calls. Child i shows the
			// one-based level number i-1.
			txtLevel.SetText((i-1).ToString(), ContentAllLevel.GetChild(i), "txtlevel", true);
			Button btLevel = null;
			btLevel.SetAction(()=>{LevelNumber(intdex);}, ContentAllLevel.GetChild(i), "unlock");
		}
	}

	/// <summary>
	/// Returns true, and opens the dialog with the current and required star counts, when the
	/// player has fewer stars than remote config requires for the selected level. It needs the
	/// labels cached in Start.
	/// </summary>
	public bool CheckLevelRequireStar()
	{
		int val = RemoteConfigWrapper.getRequiredStar(StaticVariable.Selected_Level  ) ;
		if(StaticFuntion.GetStar() < val)
		{
			txt_currentstar.SetString(StaticFuntion.GetStar().ToString());
			txt_levelrequirestar.SetString(val.ToString());
			if(!DialogRequireStarUnlock.activeSelf)
			{
				DialogRequireStarUnlock.SetActive(true);
			}
			return true;
		}
		return false;
	}
    /// <summary>
    /// The IDevice callbacks take no action on this screen.
    /// </summary>
    public void OnWriteDataStatus(Task task)
    {
	    
    }
    public void OnLeaderbroadLoaded(List<DeviceModel> list)
    {
    }

    public void OnMyPositionFound(long position)
    {
    }

    public void OnUpdateSucess()
    {
    }
}
