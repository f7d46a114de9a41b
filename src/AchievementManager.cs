/*
 * Drives an achievement list UI from two achievement collections, one loaded from the bundled text
 * asset and one loaded with player progress. On Awake it caches each panel's widgets and merges
 * newly added conquests and levels into the player collection. It then draws every row and sets
 * the notification badges. SetConquest adds progress and redraws one row, while Claim completes a
 * reached level and redraws one row. Arrays are indexed by conquest index, which is matched to
 * panel child order at Awake time.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour {
    /// <summary>
    /// Set only by the first instance to wake; a later instance does not replace it.
    /// </summary>
    public static AchievementManager instance = null;
    
    /// <summary>
    /// Holds player progress and completion flags; every change to it is followed by Save.
    /// </summary>
    public AchievementCollection container2write;

    /// <summary>
    /// Holds the bundled definitions; `require` and `reward` are always read from here, not from
    /// the player copy.
    /// </summary>
    public AchievementCollection container2read;
    [SerializeField]
    private Transform _containPanels;

    /// <summary>
    /// These arrays are filled in Awake from the children of _containPanels in their order at that
    /// time. They keep that order when panels are later moved with SetSiblingIndex, so index i
    /// stays bound to conquest i.
    /// </summary>
    private Transform[] Panels;
    private Slider[] progresses;
    private Text[] txtProgresses;
    private Text[] details;
    private Text[] rewards;
    private GameObject[] btnClaims;
    private Text[] titleRewards;

    public TextAsset textAsset;

    /// <summary>
    /// Brings the player collection up to date with the bundled one, keeping player data for
    /// entries that already exist. For example, if the player copy has 3 levels and the bundled one
    /// has 5, the result is the player's 3 levels, with their complete flags, followed by bundled
    /// levels 3 and 4.
    /// </summary>
    private void CheckVer()
    {
        container2read = AchievementCollection.LoadResource(this.textAsset);
        container2write = AchievementCollection.Load(this.textAsset);

        // Appends missing levels per conquest first, then appends missing conquests below. Saving
        // happens after each merge.
        for (int i = 0; i < container2write.Conquests.Length; i++)
        {
            if (container2write.Conquests[i].LevelConquests.Length < container2read.Conquests[i].LevelConquests.Length)
            {
                List<LevelConquest> leveConquests = new List<LevelConquest>();
                for (int j = 0; j < container2write.Conquests[i].LevelConquests.Length; j++)
                {
                    leveConquests.Add(container2write.Conquests[i].LevelConquests[j]);
                }
                for (int j = container2write.Conquests[i].LevelConquests.Length; j < container2read.Conquests[i].LevelConquests.Length; j++)
                {
                    leveConquests.Add(container2read.Conquests[i].LevelConquests[j]);
                }
                container2write.Conquests[i].LevelConquests = leveConquests.ToArray();
                container2write.Save();
            }
        }

        if (container2write.Conquests.Length < container2read.Conquests.Length)
        {
            List<Conquest> conquests = new List<Conquest>();
            for (int j = 0; j < container2write.Conquests.Length; j++)
            {
                conquests.Add(container2write.Conquests[j]);
            }
            for (int j = container2write.Conquests.Length; j < container2read.Conquests.Length; j++)
            {
                conquests.Add(container2read.Conquests[j]);
            }
            container2write.Conquests = conquests.ToArray();

            container2write.Save();
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Each panel is expected to have a Slider at child 1 with its text at child 3 of that
        // slider. Detail text is at child 2, reward text at 3, reward title at 4 and the claim
        // button at 5.
        progresses = new Slider[_containPanels.childCount];
        txtProgresses = new Text[_containPanels.childCount];
        details = new Text[_containPanels.childCount];
        rewards = new Text[_containPanels.childCount];
        btnClaims = new GameObject[_containPanels.childCount];
        titleRewards = new Text[_containPanels.childCount];
        Panels = new Transform[_containPanels.childCount];

        for (int i = 0; i < (_containPanels.childCount); i++)
        {
            Panels[i] = _containPanels.GetChild(i);
            progresses[i] = _containPanels.GetChild(i).GetChild(1).GetComponent<Slider>();
            txtProgresses[i] = _containPanels.GetChild(i).GetChild(1).GetChild(3).GetComponent<Text>();
            details[i] = _containPanels.GetChild(i).GetChild(2).GetComponent<Text>();
            rewards[i] = _containPanels.GetChild(i).GetChild(3).GetComponent<Text>();
            btnClaims[i] = _containPanels.GetChild(i).GetChild(5).gameObject;
            titleRewards[i] = _containPanels.GetChild(i).GetChild(4).GetComponent<Text>(); 
        }

        // CheckVer must run before SetInfo so conquest and level counts match the bundled data.
        // CheckAllButtonClaim runs last because it reads the button states that SetInfo sets.
        this.CheckVer();
        SetInfo();
        CheckAllButtonClaim();
    }
    void Start() {
    }

    /// <summary>
    /// Progress is cumulative and is never reduced by Claim, so each level's `require` acts as a
    /// running total threshold.
    /// </summary>
    public void SetConquest(string sConquest, int value = 1)
    {
        int id = AchievementKey.String2Id(sConquest);
        container2write.Conquests[id].progress += value;
        this.container2write.Save();
        SetInfoItem(id);
    }

    /// <summary>
    /// For each conquest, shows the first level not yet completed. The slider value is capped at
    /// `require`, while the text shows raw progress; with progress 12 and require 10, the slider
    /// reads 10 and the text reads "12/10". A claimable row is moved to the top, and all panels are
    /// renamed by their new order.
    /// </summary>
    void SetInfo()
    {
      for (int i = 0; i < container2write.Conquests.Length; i++)
        {
            details[i].SetString(container2write.Conquests[i].detail, true);
            LocalizeString.SetLocalizeStringByKey(container2write.Conquests[i].t_key, details[i], true);
            LocalizeString.SetLocalizeStringByKey("home_reward", titleRewards[i], true);

            // If every level is complete, the last iteration shows the completion text and hides
            // the slider and claim button. An empty level array leaves the row untouched.
            for (int j=0; j < container2write.Conquests[i].LevelConquests.Length; j++)
            {
                if (!container2write.Conquests[i].LevelConquests[j].complete)
                {
                    progresses[i].maxValue = container2read.Conquests[i].LevelConquests[j].require;
                    progresses[i].value = container2write.Conquests[i].progress >= container2read.Conquests[i].LevelConquests[j].require ? container2read.Conquests[i].LevelConquests[j].require : container2write.Conquests[i].progress;
                    txtProgresses[i].SetString(string.Format("{0}/{1}", container2write.Conquests[i].progress, container2read.Conquests[i].LevelConquests[j].require), true);
                    rewards[i].SetString(container2read.Conquests[i].LevelConquests[j].reward.ToString(), true);
                    if (container2write.Conquests[i].progress >= container2read.Conquests[i].LevelConquests[j].require)
                    {
                        btnClaims[i].SetActive(true);
                        Panels[i].SetSiblingIndex(0);

                        for (int k = 0; k < _containPanels.childCount; k++)
                        {
                            _containPanels.GetChild(k).name = string.Format("Panel ({0})", k+1);
                        }
                    }
                    else
                    {
                        btnClaims[i].SetActive(false);
                    }

                    break;
                }
                else if(j == container2write.Conquests[i].LevelConquests.Length - 1)
                {
                    LocalizeString.SetLocalizeStringByKey("home_Complete", details[i], true);
                    progresses[i].gameObject.SetActive(false);
                    btnClaims[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Redraws a single row the same way SetInfo does, and also turns the badges on when the row
    /// becomes claimable.
    /// </summary>
    void SetInfoItem(int i)
    {
        details[i].SetString(container2write.Conquests[i].detail, true);
        LocalizeString.SetLocalizeStringByKey(container2write.Conquests[i].t_key, details[i], true);
        LocalizeString.SetLocalizeStringByKey("home_reward", titleRewards[i], true);

        for (int j = 0; j < container2write.Conquests[i].LevelConquests.Length; j++)
        {
            if (!container2write.Conquests[i].LevelConquests[j].complete)
            {
                progresses[i].maxValue = container2read.Conquests[i].LevelConquests[j].require;
                progresses[i].value = container2read.Conquests[i].progress >= container2read.Conquests[i].LevelConquests[j].require ? container2read.Conquests[i].LevelConquests[j].require : container2write.Conquests[i].progress;
                txtProgresses[i].SetString(string.Format("{0}/{1}", container2write.Conquests[i].progress, container2read.Conquests[i].LevelConquests[j].require), true);
                rewards[i].SetString(container2read.Conquests[i].LevelConquests[j].reward.ToString(), true);
                if (container2write.Conquests[i].progress >= container2read.Conquests[i].LevelConquests[j].require)
                {
                    btnClaims[i].SetActive(true);
                    Panels[i].SetSiblingIndex(0);

                    for (int k = 0; k < _containPanels.childCount; k++)
                    {
                        _containPanels.GetChild(k).name = string.Format("Panel ({0})", k+1);
                    }

                    EnableNotifyAchievement();

                }
                else
                {
                    btnClaims[i].SetActive(false);
                }

                break;
            }
            else if (j == container2write.Conquests[i].LevelConquests.Length - 1)
            {
                LocalizeString.SetLocalizeStringByKey("home_Complete", details[i], true);
                progresses[i].gameObject.SetActive(false);
                btnClaims[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The achievement tab badge is shown if any claim button is active. The overall badge stays on
    /// while either the achievement tab or the daily quest tab badge is on.
    /// </summary>
    private void CheckAllButtonClaim()
    {
        Notify.instance.notify_tab_Archievement.SetActive(false);

        for (int i=0; i < Panels.Length; i ++)
        {
            if (Panels[i].GetChild(5).gameObject.activeSelf)
            {
                Notify.instance.notify_tab_Archievement.SetActive(true);
                break;
            }
        }

        if (!Notify.instance.notify_tab_Archievement.activeSelf && !Notify.instance.notify_tab_Dailyquest.activeSelf)
        {
            Notify.instance.notify_Archievement.SetActive(false);
        }
        else
        {
            Notify.instance.notify_Archievement.SetActive(true);
        }
    }

    /// <summary>
    /// Turns both badges on without checking the daily quest tab, because a claimable achievement
    /// alone is enough to show them.
    /// </summary>
    private void EnableNotifyAchievement()
    {
        Notify.instance.notify_tab_Archievement.SetActive(true);
        Notify.instance.notify_Archievement.SetActive(true);
    }

    /// <summary>
    /// Completes only the first uncompleted level whose threshold is reached, so each call grants a
    /// single reward even if several levels qualify. The gem effect starts at the row's claim
    /// button and carries the bundled reward amount.
    /// </summary>
    public void Claim(int idConqest)
    {
        AudioManager.instance.ClickEffect();
        for (int i=0; i < container2write.Conquests[idConqest].LevelConquests.Length; i++)
        {
            if (container2read.Conquests[idConqest].LevelConquests[i].require <= container2write.Conquests[idConqest].progress && !container2write.Conquests[idConqest].LevelConquests[i].complete)
            {
                container2write.Conquests[idConqest].LevelConquests[i].complete = true;
                StaticFuntion._instance.InstanceGemEffect(Panels[idConqest].GetChild(5).transform.position, container2read.Conquests[idConqest].LevelConquests[i].reward);
                container2write.Save();
                SetInfoItem(idConqest);
                CheckAllButtonClaim();
                break;
            }
        }

    }
}
