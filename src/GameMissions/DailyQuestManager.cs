/*
 * Runs a daily quest panel whose quest state lives in two collections: container2write holds saved
 * progress and completion, and container2read holds the bundled definitions that supply require
 * and reward values. Awake caches the widgets of each child panel and adds any newly bundled
 * quests to the saved set; every OnEnable then either starts a new day (reset, fresh random
 * quests, redraw) or redraws the current quests, and finally refreshes the notification badges.
 * arrayIds maps each panel index to a quest index and is persisted in PlayerPrefs. SetConquest and
 * Claim update one quest, save, and redraw only that panel, while Claim also advances a general
 * counter that grants boxes at steps 2, 4 and 5. The GameMissions namespace adds XML-serialized
 * endless mission types whose collection is stored in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine.UI;
using GameMissions;
public class DailyQuestManager : MonoBehaviour {
	public static DailyQuestManager instance;
    public DailyQuestCollection container2write;
    public DailyQuestCollection container2read;
    
    void CheckVer()
    {
        // The resource copy supplies the full list of definitions; the saved copy supplies the
        // player's progress, so the two are compared by length only.
        container2read = DailyQuestCollection.LoadResource(m_textAsset);
        container2write = DailyQuestCollection.Load(m_textAsset);   

        // Example: saved 20 quests, resource 23, so the saved entries 0–19 are kept and resource
        // entries 20–22 are appended before saving; when the saved copy is as long or longer,
        // nothing changes.
        if (container2write.Conquests.Length < container2read.Conquests.Length)
        {
            List<DailyConquest> list = new List<DailyConquest>();
            for(int i =0; i < container2write.Conquests.Length; i++)
            {
                list.Add(container2write.Conquests[i]);
            }
            for (int i = container2write.Conquests.Length; i < container2read.Conquests.Length; i++)
            {
                list.Add(container2read.Conquests[i]);
            }
            container2write.Conquests = list.ToArray();
            container2write.Save();
        }
        
    }
	/// <summary>
	/// The header attribute is attached to the next serialized field, which here is the static key
	/// string.
	/// </summary>
	[Header("Reset each day")]
    private static string LASTDATETIME = "LastDateTime";
    [SerializeField]
    private Transform _containPanels;
    private Transform[] Panels;
    public Animator anim_GeneralProgress;
    private DateTime LastDateTime;
    public OnlineReward m_onlineReward;
    public TextAsset m_textAsset;
    private int[] arrayIds;
    private Text[] titles;
    private Slider[] progresses;
    private Text[] txtProgresses;
    private Button[] btnClaims;
    private Text[] rewards;
    private GameObject[] imgCompletes;
    private GameObject[] btnShareFacebooks;
    private Text[] txtCompletes;
    private Text[] txtShareFacebooks;

    /// <summary>
    /// Quests whose id attribute equals one of these strings get a share button while they are
    /// unfinished.
    /// </summary>
    private string ID_FACEBOOK_QUEST_1 = "15";
    private string ID_FACEBOOK_QUEST_5 = "16";

    private void Awake()
    {
        // Only the first instance becomes the static reference, but every instance still builds
        // its own widget arrays.
        if(instance == null)
        {
            instance = this;
        }
        // Each panel is expected to have children at fixed positions: 1 title text, 2 slider (its
        // child 3 is the progress text), 3 claim button, 4 reward text, 5 complete marker (child 0
        // text), 6 share object (child 0 text).
        Panels = new Transform[_containPanels.childCount];
        titles = new Text[_containPanels.childCount];
        progresses = new Slider[_containPanels.childCount];
        txtProgresses = new Text[_containPanels.childCount];
        btnClaims = new Button[_containPanels.childCount];
        rewards = new Text[_containPanels.childCount];
        imgCompletes = new GameObject[_containPanels.childCount];
        btnShareFacebooks = new GameObject[_containPanels.childCount];
        txtCompletes = new Text[_containPanels.childCount];
        txtShareFacebooks = new Text[_containPanels.childCount];
        for (int i = 0; i < _containPanels.childCount; i++)
        {
            Panels[i] = _containPanels.GetChild(i);
            titles[i] = _containPanels.GetChild(i).GetChild(1).GetComponent<Text>();
            progresses[i] = _containPanels.GetChild(i).GetChild(2).GetComponent<Slider>();
            txtProgresses[i] = _containPanels.GetChild(i).GetChild(2).GetChild(3).GetComponent<Text>();

            btnClaims[i] = _containPanels.GetChild(i).GetChild(3).GetComponent<Button>();
            rewards[i] = _containPanels.GetChild(i).GetChild(4).GetComponent<Text>();
            imgCompletes[i] = _containPanels.GetChild(i).GetChild(5).gameObject;
            btnShareFacebooks[i] = _containPanels.GetChild(i).GetChild(6).gameObject;
            txtCompletes[i] = _containPanels.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>();
            txtShareFacebooks[i] = _containPanels.GetChild(i).GetChild(6).GetChild(0).GetComponent<Text>();
        }
        // Runs here because Awake precedes OnEnable, so the merged collections exist before the
        // first redraw.
        CheckVer();
    }
    private void OnEnable()
    {
        CheckEachDay();
        CheckAllButtonClaim();
    }
    /// <summary>
    /// Adds value to the quest's saved progress only when that quest is currently shown; otherwise
    /// the call is ignored and nothing is saved.
    /// </summary>
    public void SetConquest(string sConquest, int value = 1)
    {
        int conquestId = DailyQuestKey.String2Id(sConquest);
        int acctualId = -1;
        // Linear search from quest index to panel index. Example: arrayIds {4, 9, 17} and a key
        // mapping to 9 gives acctualId 1, so Conquests[9] gains value and panel 1 is redrawn.
        for(int i =0; i < arrayIds.Length; i++)
        {
            if(arrayIds[i] == conquestId)
            {
                acctualId = i;
                break;
            }
        }
        if (acctualId != -1)
        {
            container2write.Conquests[conquestId].progress += value;
            container2write.Save();
            SetInfoItem(acctualId);
        }
    }
    /// <summary>
    /// Redraws every panel from saved data, reading the panel-to-quest mapping back from
    /// PlayerPrefs; a missing key defaults to the panel's own index.
    /// </summary>
    void SetInfo()
    {
        SetGeneralQuest();
        arrayIds = new int[Panels.Length];
        for (int i = 0; i < Panels.Length; i++)
        {
            arrayIds[i] = PlayerPrefs.GetInt("arrayIdsDailyQuest" + i, i);
            // The raw detail text is set first and then replaced through the localization key, so
            // detail shows only if localization leaves the text unchanged.
            titles[i].SetString(container2write.Conquests[arrayIds[i]].detail, true);
            LocalizeString.SetLocalizeStringByKey(container2write.Conquests[arrayIds[i]].t_key, titles[i], true);
            LocalizeString.SetLocalizeStringByKey("home_Complete", txtCompletes[i], true);

            // Progress comes from the saved copy and the limit from the resource copy, so a
            // changed require in the bundled data takes effect without touching saves.
            progresses[i].maxValue = container2read.Conquests[arrayIds[i]].require;
            progresses[i].value = container2write.Conquests[arrayIds[i]].progress;
            txtProgresses[i].SetString(string.Format("{0}/{1}", container2write.Conquests[arrayIds[i]].progress, container2write.Conquests[arrayIds[i]].require), true);
            btnShareFacebooks[i].SetActive(false);
            if (container2write.Conquests[arrayIds[i]].complete)
            {
                imgCompletes[i].SetActive(true);
                btnClaims[i].gameObject.SetActive(false);
                rewards[i].gameObject.SetActive(false);
                progresses[i].gameObject.SetActive(false);
                // Completed panels are moved to the end and claimable ones to the front; because
                // this happens inside the loop, later panels moved to an end land beyond earlier
                // ones.
                Panels[i].SetSiblingIndex(Panels.Length - 1);
                // Children are renamed in their new sibling order, so names reflect on-screen
                // position, not the quest.
                for (int j = 0; j < _containPanels.childCount; j++)
                {
                    _containPanels.GetChild(j).name = string.Format("Panel ({0})", j + 1);
                }
            }
            else
            {
                imgCompletes[i].SetActive(false);
                btnClaims[i].gameObject.SetActive(true);
                rewards[i].gameObject.SetActive(true);
                if(container2write.Conquests[arrayIds[i]].progress >= container2read.Conquests[arrayIds[i]].require)
                {
                    btnClaims[i].interactable = true;
                    Panels[i].SetSiblingIndex(0);
                    for (int j = 0; j < _containPanels.childCount; j++)
                    {
                        _containPanels.GetChild(j).name = string.Format("Panel ({0})", j + 1);
                    }
                }
                else
                {
                    btnClaims[i].interactable = false;
                    // CompareTo returning 0 means the id string equals one of the share quest ids.
                    if (container2write.Conquests[arrayIds[i]].id.CompareTo(ID_FACEBOOK_QUEST_1) == 0 || container2write.Conquests[arrayIds[i]].id.CompareTo(ID_FACEBOOK_QUEST_5) == 0)
                    {
                        LocalizeString.SetLocalizeStringByKey("veldania_share", txtShareFacebooks[i], true);
                        btnShareFacebooks[i].SetActive(true);
                    }
                }
                rewards[i].SetString(string.Format("x{0}", container2read.Conquests[arrayIds[i]].reward), true);
            }
        }
    }
    /// <summary>
    /// Redraws one panel after a single quest changes; unlike SetInfo it hides the share button
    /// once the quest becomes claimable and raises the daily quest badge.
    /// </summary>
    void SetInfoItem(int idConquest)
    {
        titles[idConquest].SetString(container2write.Conquests[arrayIds[idConquest]].detail, true);
        LocalizeString.SetLocalizeStringByKey(container2write.Conquests[arrayIds[idConquest]].t_key, titles[idConquest], true);
        LocalizeString.SetLocalizeStringByKey("home_Complete", txtCompletes[idConquest], true);

        progresses[idConquest].maxValue = container2read.Conquests[arrayIds[idConquest]].require;
        progresses[idConquest].value = container2write.Conquests[arrayIds[idConquest]].progress;
        txtProgresses[idConquest].SetString(string.Format("{0}/{1}", container2write.Conquests[arrayIds[idConquest]].progress, container2read.Conquests[arrayIds[idConquest]].require), true);
        if (container2write.Conquests[arrayIds[idConquest]].complete)
        {
            imgCompletes[idConquest].SetActive(true);
            btnClaims[idConquest].gameObject.SetActive(false);
            rewards[idConquest].gameObject.SetActive(false);
            progresses[idConquest].gameObject.SetActive(false);
            Panels[idConquest].SetSiblingIndex(Panels.Length - 1);
            for (int j = 0; j < _containPanels.childCount; j++)
            {
                _containPanels.GetChild(j).name = string.Format("Panel ({0})", j + 1);
            }
        }
        else
        {
            imgCompletes[idConquest].SetActive(false);
            btnClaims[idConquest].gameObject.SetActive(true);
            rewards[idConquest].gameObject.SetActive(true);
            if (container2write.Conquests[arrayIds[idConquest]].progress >= container2read.Conquests[arrayIds[idConquest]].require)
            {
                btnClaims[idConquest].interactable = true;
                btnShareFacebooks[idConquest].SetActive(false);
                Panels[idConquest].SetSiblingIndex(0);
                for (int j = 0; j < _containPanels.childCount; j++)
                {
                    _containPanels.GetChild(j).name = string.Format("Panel ({0})", j + 1);
                }
                // Turns the badges on directly instead of rescanning all buttons, since this panel
                // alone is enough to justify them.
                EnableNotifyDailyquest();
            }
            else
            {
                btnClaims[idConquest].interactable = false;
            }
            rewards[idConquest].SetString(string.Format("x{0}", container2read.Conquests[arrayIds[idConquest]].reward), true);
        }
    }
    /// <summary>
    /// Recomputes badges from scratch: the tab badge is on when any claim button is both visible
    /// and interactable.
    /// </summary>
    void CheckAllButtonClaim()
    {
        Notify.instance.notify_tab_Dailyquest.SetActive(false);
        for (int i = 0; i < btnClaims.Length; i++)
        {
            if (btnClaims[i].gameObject.activeSelf && btnClaims[i].interactable == true)
            {
                Notify.instance.notify_tab_Dailyquest.SetActive(true);
                break;
            }
        }
        // The outer badge stays on if either the achievement tab or the daily quest tab still has
        // something to claim.
        if(Notify.instance.notify_tab_Archievement.activeSelf==false && Notify.instance.notify_tab_Dailyquest.activeSelf== false)
        {
            Notify.instance.notify_Archievement.SetActive(false);
        }else
            Notify.instance.notify_Archievement.SetActive(true);
    }
    void EnableNotifyDailyquest()
    {
        Notify.instance.notify_tab_Dailyquest.SetActive(true);
        Notify.instance.notify_Archievement.SetActive(true);
    }
    /// <summary>
    /// Progress is checked again here so a click on a stale button cannot complete an unfinished
    /// quest.
    /// </summary>
    public void Claim(int idConquest)
    {
        AudioManager.instance.ClickEffect();
        if (container2write.Conquests[arrayIds[idConquest]].progress >= container2read.Conquests[arrayIds[idConquest]].require)
        {
            container2write.Conquests[arrayIds[idConquest]].complete = true;
            // Child 3 of the panel is the claim button, so the gold effect starts there, carrying
            // the resource reward amount.
            StaticFuntion._instance.InstanceGoldEffect(Panels[idConquest].GetChild(3).transform.position, container2read.Conquests[arrayIds[idConquest]].reward);
            // Saves before advancing the general counter and redrawing, then rescans the badges
            // because this claim may have been the last one.
            container2write.Save();
            IncreaseGeneralQuest();
            SetInfoItem(idConquest);
            CheckAllButtonClaim();
        }
    }
    /// <summary>
    /// Zeros the general counter and every quest's progress and completion, then draws new random
    /// quests before redrawing, since SetInfo reads the mapping that GetRandomPossion stores.
    /// </summary>
    public void ResetDailyQuest()
    {
        PlayerPrefs.SetInt("general_daily_quest", 0);
        for (int i = 0; i < container2write.Conquests.Length; i++)
        {
            container2write.Conquests[i].progress = 0;
            container2write.Conquests[i].complete = false;
        }
        container2write.Save();
        GetRandomPossion();
        SetInfo();
    }
    void CheckEachDay()
    {
        GetInfoDailyGift();
    }
    void GetInfoDailyGift()
    {
        // DailyBonus.IsNewDay is asked about the LastDateTime key; on a new day everything resets,
        // otherwise the existing quests are only redrawn.
        if (DailyBonus.IsNewDay(LASTDATETIME))
        {
            ResetAction();
        }
        else
        {
            SetInfo();
        }
    }
    private void Save()
    {
        // ToLongDateString keeps only the date, so the stored value carries no time of day.
        PlayerPrefs.SetString(LASTDATETIME, LastDateTime.ToLongDateString());
    }
    private void Load()
    {
        if (PlayerPrefs.HasKey(LASTDATETIME))
        {
            // Parses back the string written by Save.
            LastDateTime = DateTime.Parse(PlayerPrefs.GetString(LASTDATETIME));
        }
    }
    /// <summary>
    /// The new date is written only after the reset has completed.
    /// </summary>
    void ResetAction()
    {
        LastDateTime = DateTime.Now;
        m_onlineReward.GetDefaults(true);
        ResetDailyQuest();
        Save();
    }
    /// <summary>
    /// Advances the shared counter by one, capped at 5. Example: stored 3 becomes 4, plays
    /// progress4, passes commonbox with 2 to SetItemPrefs, resets the lucky box and shows its
    /// badge.
    /// </summary>
    void IncreaseGeneralQuest()
    {
        int general = PlayerPrefs.GetInt("general_daily_quest");
        if (general >= 5)
            return;
        general++;
        PlayerPrefs.SetInt("general_daily_quest", general);
        // Steps 1 and 3 only animate; steps 2, 4 and 5 also grant a box.
        switch (general)
        {
            case 1:
                {
                    anim_GeneralProgress.Play("progress1");
                }
                break;
            case 2:
                {
                    anim_GeneralProgress.Play("progress2");
                    StaticFuntion.SetItemPrefs("commonbox", 1);
                    LuckyBox.instance.ResetCommonbox();
                    Notify.instance.notify_LuckyBox.SetActive(true);
                }
                break;
            case 3:
                {
                    anim_GeneralProgress.Play("progress3");
                }
                break;
            case 4:
                {
                    anim_GeneralProgress.Play("progress4");
                    StaticFuntion.SetItemPrefs("commonbox", 2);
                    LuckyBox.instance.ResetCommonbox();
                    Notify.instance.notify_LuckyBox.SetActive(true);
                }
                break;
            case 5:
                {
                    anim_GeneralProgress.Play("progress5");
                    StaticFuntion.SetItemPrefs("epicbox", 1);
                    LuckyBox.instance.ResetEpicBox();
                    Notify.instance.notify_LuckyBox.SetActive(true);
                }
                break;
            default:
                {

                }
                break;
        }
    }
    /// <summary>
    /// Restores the animation state for the stored counter without granting anything; a stored 0
    /// plays nothing.
    /// </summary>
    private void SetGeneralQuest()
    {
        switch (PlayerPrefs.GetInt("general_daily_quest"))
        {
            case 1:
                {
                    anim_GeneralProgress.Play("progress1");
                }
                break;
            case 2:
                {
                    anim_GeneralProgress.Play("progress2");
                }
                break;
            case 3:
                {
                    anim_GeneralProgress.Play("progress3");
                }
                break;
            case 4:
                {
                    anim_GeneralProgress.Play("progress4");
                }
                break;
            case 5:
                {
                    anim_GeneralProgress.Play("progress5");
                }
                break;
            default:
                {

                }
                break;
        }
    }
    /// <summary>
    /// Picks Panels.Length distinct quest indices from 0–22 without replacement and persists each
    /// under its panel index.
    /// </summary>
    void GetRandomPossion()
    {
        List<int> listId = new List<int>();
        for (int i = 0; i < 23; i++)
        {
            listId.Add(i);
        }
        arrayIds = new int[Panels.Length];
        for (int i = 0; i < Panels.Length; i++)
        {
            // Random.Range with ints excludes the upper bound, so the pick is a valid index into
            // the shrinking pool. Example with 3 panels: pool of 23, then 22, then 21 candidates.
            arrayIds[i] = listId[UnityEngine.Random.Range(0, listId.Count)];
            PlayerPrefs.SetInt("arrayIdsDailyQuest" + i, arrayIds[i]);
            // Removing the pick prevents the same quest from appearing on two panels; more than 23
            // panels would leave the pool empty.
            listId.Remove(arrayIds[i]);
        }
    }
}

namespace GameMissions
{
    /// <summary>
    /// Plain data holders filled by XmlSerializer from elements named after their public fields.
    /// </summary>
    public class RewardMoneys
    {
        public int money_type;
        public int money_amount;
    }
    public class RewardItems
    {
        public int item_type;
        public int item_amount;
    }
    public class RewardBoxs
    {
        public int box_type;
        public int box_amount;
    }

    /// <summary>
    /// One tier of an endless mission; the three reward objects are read from child elements of the
    /// given names and stay null when absent.
    /// </summary>
    public class EndlessMission
    {
        public int id;
        public bool complete = false;
        public int require = 0;
        public int mission_count;

        [XmlElement("reward_moneys")]
        public RewardMoneys reward_moneys;
        [XmlElement("reward_items")]
        public RewardItems reward_items;
        [XmlElement("reward_boxs")]
        public RewardBoxs reward_boxs;

    }
    /// <summary>
    /// id, detail and t_key are read as XML attributes, and progress as a child element; tiers sit
    /// inside an AllEndlessMissions wrapper, one EndlessMission element each.
    /// </summary>
    public class EndlessAllMissions
    {
        [XmlAttribute("id")]
        public string id;
        [XmlAttribute("detail")]
        public string detail;
        [XmlAttribute("t_key")]
        public string t_key;
        public int progress;

        [XmlArray("AllEndlessMissions")]
        [XmlArrayItem("EndlessMission")]
        public EndlessMission[] endless_mission;
    }
    [XmlRoot("EndlessMissionCollection")]
    public class EndlessMissionCollection
    {
        [XmlArray("Conquests")]
        [XmlArrayItem("Conquest")]
        public EndlessAllMissions[] Conquests;

        /// <summary>
        /// Serializes the whole collection to a string and stores it under one PlayerPrefs key,
        /// replacing the previous copy.
        /// </summary>
        public void Save()
        {
            var serializer = new XmlSerializer(typeof(EndlessMissionCollection));
            using (var stream = new StringWriter())
            {
                serializer.Serialize(stream, this);
                PlayerPrefs.SetString("endless_missions_xml", stream.ToString());
                stream.Close();
            }
        }
        /// <summary>
        /// Reads the stored copy; when the key is missing or empty it loads the bundled asset
        /// instead and stores that asset's text, so later loads and saves use PlayerPrefs.
        /// </summary>
        public static EndlessMissionCollection Load()
        {
            string text = string.Empty;
            if (PlayerPrefs.HasKey("endless_missions_xml"))
            {
                text = PlayerPrefs.GetString("endless_missions_xml");
            }

            var serializer = new XmlSerializer(typeof(EndlessMissionCollection));
            if (string.IsNullOrEmpty(text))
            {
                var asset = Resources.Load("Achievement/endless_missions", typeof(TextAsset)) as TextAsset;
                using (StringReader stream = new StringReader(asset.text))
                {
                    // The as cast yields null instead of throwing when the deserialized object has
                    // another type.
                    var data = serializer.Deserialize(stream) as EndlessMissionCollection;
                    PlayerPrefs.SetString("endless_missions_xml", asset.text);
                    stream.Close();
                    return data;
                }
            }
            else
            {
                using (StringReader stream = new StringReader(text))
                {
                    var data = serializer.Deserialize(stream) as EndlessMissionCollection;
                    stream.Close();
                    return data;
                }
            }
        }
    }
}
