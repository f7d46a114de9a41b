/*
 * Runs step-by-step tutorial overlays. Each step places a highlight mask over a target UI element,
 * moves a dialog box and types localized text word by word. StartGuideLine picks a guide, and
 * DelayShowFirstGuide hides the level screen's hand hints and opens the overlay. ShowTips draws
 * the current step, GotitClick advances to the next one, and GuideDone closes the overlay, records
 * completion under "guideline{n}" in PlayerPrefs and restores the hints. step_guide, current_guide
 * and ListGuideLine carry the active guide between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideLine : MonoBehaviour
{
    /// <summary>
    /// One tutorial step set in the Inspector: the element to highlight, the object whose
    /// anchoredPosition places the dialog, the text, and the scale given to the mask point.
    /// </summary>
    [System.Serializable]
    public class GuideData
    {
        public RectTransform targetObject;
        public Transform guide_pos;
        public Alignment guidetext_alignment;
        public string content;
        public Vector3 sizeMask;
    }
    public enum Alignment { Left, Center, Right };
    /// <summary>
    /// Step lists filled in the Inspector. Start overwrites the content of Guideline1 entries 0 to
    /// 11 and Guideline10 entries 0 to 3, so those lists need at least 12 and 4 entries or Start
    /// throws.
    /// </summary>
    public List<GuideData> Guideline1,
                           Guideline2,
                           Guideline3,
                           Guideline4,
                           Guideline5,
                           Guideline6,
                           Guideline7,
                           Guideline8,
                           Guideline9,
                           Guideline10;
    private List<GuideData> ListGuideLine;

    public GameObject GuideLineMask, GuideLineBlock, GuideAnimation;

    private Transform GuideLinePoint;
    private Animator GuideAnimator;
    private Animator MaskPointAnimator;
    private RectTransform rect_dialogGuide;
    private Text txt_guide;
    private int step_guide = 0, current_guide = 0;
    private Camera mainCamera;

    /// <summary>
    /// Sets the static instance in Awake, before any Start runs, so other objects can reach this
    /// guide from their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    Coroutine m_coroutineTextAnimation;

    public AudioSource s_keyboardTyping;
    public static GuideLine instance;

    /// <summary>
    /// The child indices below assume a fixed hierarchy. The mask's second child holds the point
    /// animator, and that child's first child is the scaled point. The animation object's second
    /// child holds the Text.
    /// </summary>
    void Start()
    {
        mainCamera = Camera.main;
        GuideLinePoint = GuideLineMask.transform.GetChild(1).GetChild(0);
        MaskPointAnimator = GuideLineMask.transform.GetChild(1).GetComponent<Animator>();
        GuideAnimator = GuideAnimation.GetComponent<Animator>();
        rect_dialogGuide = GuideAnimation.GetComponent<RectTransform>();
        txt_guide = GuideAnimation.transform.GetChild(1).GetComponent<Text>();

        // Each step's text is replaced with the localized string for its key, falling back to the
        // English text. Guideline1 is filled out of order, but every index from 0 to 11 is set.
        Guideline1[0].content = LocalizeString.GetLocalizeStringByKey("guide_home_daily_gift", "Daily Gift: You will receive gold, gems, items, magic box every day. Please don\\'t forget to login VELDANIA game each day to get them.");
        Guideline1[1].content = LocalizeString.GetLocalizeStringByKey("guide_home_spinner", "Spinner: Use it to see how luck are you.");
        Guideline1[2].content = LocalizeString.GetLocalizeStringByKey("guide_home_online_reward", "Online Reward: Play as much as possible help you get more gold, gems.");
        Guideline1[3].content = LocalizeString.GetLocalizeStringByKey("guide_home_settings", "Settings: You can change control, sound, graphics as you like. If you love VELDANIA game, you can like Facebook page for better support.");
        Guideline1[10].content = LocalizeString.GetLocalizeStringByKey("guide_home_campaign", "You have 3 campaigns Normal - Hard - Crazy. Normal campaign for newbie, advanced player should pick Hard - Crazy to challenge your self.");
        Guideline1[4].content = LocalizeString.GetLocalizeStringByKey("guide_home_battle", "It\\'s time to join Battle. Let\\'s fight enemies, kill bosses to save the world.");
        Guideline1[6].content = LocalizeString.GetLocalizeStringByKey("guide_home_achievement", "Daily Quest &amp; Achievement: Complete your tasks everyday to get more gold/gems even receive amazing item.");
        Guideline1[7].content = LocalizeString.GetLocalizeStringByKey("guide_home_shop", "Shop: provide many options to purchase gems, magic box, VIP package. If no money, you can watch video to get free gems but little.");
        Guideline1[5].content = LocalizeString.GetLocalizeStringByKey("guide_home_upgrade_ship", "If you aircraft is too weak, go here to upgrade your aircraft or buy new powerful aircraft.");
        Guideline1[8].content = LocalizeString.GetLocalizeStringByKey("guide_home_magic_box", "Magic Box: open it to get amazing items, gold and gems for upgrading your aircraft.");
        Guideline1[9].content = LocalizeString.GetLocalizeStringByKey("guide_home_remove_ads", "Don\\'t like Ads, please remove Ads now. Thank you for using VELDANIA game.");
        Guideline1[11].content = LocalizeString.GetLocalizeStringByKey("guide_home_battle", "It\\'s time to join Battle. Let\\'s fight enemies, kill bosses to save the world.");
        Guideline10[0].content = LocalizeString.GetLocalizeStringByKey("guide_home_campaign", "You have 3 campaigns Normal - Hard - Crazy. Normal campaign for newbie, advanced player should pick Hard - Crazy to challenge your self.");
        Guideline10[1].content = LocalizeString.GetLocalizeStringByKey("guide_home_start_select_ship", "Change your aircraft before you play.");
        Guideline10[2].content = LocalizeString.GetLocalizeStringByKey("guide_home_start_items", "Support Items that will help/protect your aircraft during playing time.");
        Guideline10[3].content = LocalizeString.GetLocalizeStringByKey("guide_home_start", "Let's play VELDANIA game now to get relaxing time by killing enemies. Haha");
    }

    /// <summary>
    /// Only guides 1 and 10 run, and only while remote config enables guides; any other call
    /// returns early. When remote config disables guides, both are marked done in PlayerPrefs, so
    /// they will not start even if the setting is turned on later.
    /// </summary>
    public void StartGuideLine(int index)
    {

        if ((index != 1 && index != 10) || !RemoteConfigWrapper.isShowGuideLine())
        {
            if(!RemoteConfigWrapper.isShowGuideLine())
            {
                int[] List_SetPref = { 1, 10 };
                for(int i = 0; i < List_SetPref.Length; i++)
                {
                    if (PlayerPrefs.GetInt(string.Format("guideline{0}", List_SetPref[i])) == 0)
                    {
                        PlayerPrefs.SetInt(string.Format("guideline{0}", List_SetPref[i]), 1);
                    }
                }

            }
            return;
        }
        // A stored 0, which is also GetInt's default for a missing key, means this guide has not
        // been finished.
        if (PlayerPrefs.GetInt(string.Format("guideline{0}", index)) == 0)
        {//check guideline step
            step_guide = 0;
            // Guide 10 starts at its second step, so the campaign text in Guideline10[0] is not
            // shown.
            if (index == 10)
            {
                step_guide = 1;
            }
            current_guide = index;
            switch (index)
            {
                case 1:
                    ListGuideLine = Guideline1;
                    break;
                case 2:
                    ListGuideLine = Guideline2;
                    break;
                case 3:
                    ListGuideLine = Guideline3;
                    break;
                case 4:
                    ListGuideLine = Guideline4;
                    break;
                case 5:
                    ListGuideLine = Guideline5;
                    break;
                case 6:
                    ListGuideLine = Guideline6;
                    break;
                case 7:
                    ListGuideLine = Guideline7;
                    break;
                case 8:
                    ListGuideLine = Guideline8;
                    break;
                case 9:
                    ListGuideLine = Guideline9;
                    break;
                case 10:
                    ListGuideLine = Guideline10;
                    break;
            }
            // The first step is drawn by DelayShowFirstGuide, so the overlay appears after one
            // frame plus a half-second block.
            StartCoroutine(DelayShowFirstGuide());
        }
    }

    /// <summary>  
    /// Animates a Text word by word up to maintext simulating a typewriter effect  
    /// </summary>  
    /// <param name="comp">The component to animate</param>  
    /// <param name="maintext">The text to show at the end</param>  
    /// <param name="delaytime">The delay time in seconds between each word</param>  
    /// <param name="startDelay">The delay time in seconds before the first word</param>  
    IEnumerator AnimationTextGuide(Text comp, string maintext, float delaytime,float startDelay)
    {

        yield return new WaitForSeconds(startDelay);
        // Splitting on single spaces keeps repeated spaces as empty words, and rejoining with one
        // space rebuilds them. For a 6-word text with delaytime 0.04 and startDelay 0.3, the first
        // word appears at 0.34 s and the full text at 0.54 s.
        string[] split_text = maintext.Split(' ');
        string currentText = string.Empty;

        currentText = split_text[0];

        yield return new WaitForSeconds(delaytime);
        comp.SetString(currentText, true);
        for (var i = 1; i < split_text.Length; i++)
        {
            currentText = currentText + " " + split_text[i];
            yield return new WaitForSeconds(delaytime);
            comp.SetString(currentText, true);
            // The typing sound plays for each word after the first, but not for the first word.
            s_keyboardTyping.Play();
        }
    }

    /// <summary>
    /// Record which hand hints this guide hid, so GuideDone shows only those again.
    /// </summary>
    bool HandTouch1_isActive, HandTouch2_isActive;
    IEnumerator DelayShowFirstGuide()
    {
        yield return null;
        if(SelectedLevelManager.instance.HandTouchBattle.activeSelf)
        {
            SelectedLevelManager.instance.HandTouchBattle.SetActive(false);
            HandTouch1_isActive = true;
        }
        if (SelectedLevelManager.instance.HandTouchStart.activeSelf)
        {
            SelectedLevelManager.instance.HandTouchStart.SetActive(false);
            HandTouch2_isActive = true;
        }
        // The block shows alone for half a second before the overlay parent and mask are activated
        // and the first step is drawn.
        GuideLineBlock.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        GuideLineBlock.transform.parent.gameObject.SetActive(true);
        GuideLineMask.SetActive(true);
        ShowTips();
    }

    void ShowTips()
    {
        txt_guide.SetString(string.Empty, true);
        GuideLineBlock.SetActive(true);
        rect_dialogGuide.anchoredPosition = ListGuideLine[step_guide].guide_pos.GetComponent<RectTransform>().anchoredPosition; // <-- Set pos
        txt_guide.alignment = TextAnchor.MiddleLeft;
        // Moves the mask point's parent to the target's world x and y; the implicit Vector2
        // conversion sets z to 0.
        GuideLinePoint.parent.position = new Vector2(ListGuideLine[step_guide].targetObject.transform.position.x, ListGuideLine[step_guide].targetObject.transform.position.y);
        GuideLinePoint.localScale = ListGuideLine[step_guide].sizeMask;
        // Both animations restart from time 0 on layer 0, so each step plays its show animation
        // from the start, even right after a hide.
        GuideAnimator.Play("Guide_show", 0, 0); //show text
        MaskPointAnimator.Play("MaskPoint_show", 0, 0);
        // The handle is stored so GotitClick can stop the typing when the player moves on.
        m_coroutineTextAnimation = StartCoroutine(AnimationTextGuide(txt_guide, ListGuideLine[step_guide].content, 0.04f,0.3f));
    }
    /// <summary>
    /// The step index advances before the bounds check. With Guideline10's four entries, the shown
    /// steps are 1, 2 and 3, and a click on step 3 raises the index to 4, which ends the guide.
    /// </summary>
    public void GotitClick()
    {
        if (m_coroutineTextAnimation != null)
        {
            StopCoroutine(m_coroutineTextAnimation);
        }
        step_guide += 1;
        if (step_guide < ListGuideLine.Count)
        {
            StartCoroutine(HideTips());
        }
        else
        {
            GuideDone();
        }

    }

    /// <summary>
    /// GotitClick has already advanced the step index, so after the 0.3 s hide animation ShowTips
    /// draws the next step.
    /// </summary>
    IEnumerator HideTips()
    {
        float timedelay = 0.3f;
        GuideAnimator.Play("Guide_hide", 0, 0);
        MaskPointAnimator.Play("MaskPoint_hide", 0, 0);
        yield return new WaitForSeconds(timedelay);
        ShowTips();
    }

    public void GuideDone()
    {
        // Stopping every coroutine ends any typing or pending HideTips, so nothing redraws the
        // closed overlay.
        StopAllCoroutines();
        GuideLineBlock.transform.parent.gameObject.SetActive(false);
        GuideLineMask.SetActive(false);
        // Storing 1 makes StartGuideLine skip this guide from now on.
        PlayerPrefs.SetInt(string.Format("guideline{0}", current_guide), 1);
        if(HandTouch1_isActive)
        {
            SelectedLevelManager.instance.HandTouchBattle.SetActive(true);
        }
        if (HandTouch2_isActive)
        {
            SelectedLevelManager.instance.HandTouchStart.SetActive(true);
        }
    }
}
