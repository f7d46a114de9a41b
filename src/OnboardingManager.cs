/*
 * Runs a timed onboarding scene. Awake loads a key-value string table chosen by system language
 * and caches animators and state hashes, then Start opens on the black overlay and runs a
 * coroutine that spawns items and gold, sets off an explosion with a camera shake and types a
 * localized line. The typing coroutines reveal text one character per 0.03 real seconds, then hold
 * it for a scaled-time delay before the hide state. EndOnbording, when called, types a closing
 * line, stores a PlayerPrefs flag, fades to black and loads the home scene.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219, 0414
public class OnboardingManager : Singleton<OnboardingManager>
{
    #region Input & Data

    [Header ("Input Localized Text")]
    public TextAsset textAsset_vi;
    public TextAsset textAsset_en;

    [Serializable]
    public class LocalizationData {
        public LocalizationItem[] items;
    }

    [Serializable]
    public class LocalizationItem {
        public string key;
        public string value;
    }

    private Dictionary<string, string> localizeStringData;
    #endregion

    #region Input & Data

    public GameObject presentText;
    public Animator characterAnimator;
    public Animator villainAnimator;

    int hashTalk;
    int hashIdle;

    [HideInInspector]
    public bool isHurt;

    #endregion

    #region Input & Data

    // UI
    public GameObject ConversationBox;
    public GameObject ConversationBoxOfVillain;
    
    public GameObject BlackTransition;

    public Text ConversationText;
    public Text ConversationTextOfVillain;
    
    Animator ConversationBoxAnimator;
    Animator ConversationBoxOfVillainAnimator;

    Animator BlackTransitionAnimator;

    int hashConverBoxShow;
    int hashConverBoxHide;

    #endregion


    public AudioSource audio_robot_caculating;
    public AudioSource audio_robot_virtual_voice;
    public GameObject BigExplosion;

    /// <summary>
    /// LoadLocalizedText has to run here, before Start's coroutine or any caller uses
    /// GetLocalizedValue, because the dictionary is only created there. The show and hide hashes
    /// are also played on the black transition animator, so its controller needs states with those
    /// names.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        LoadLocalizedText();

        ConversationBoxAnimator = ConversationBox.GetComponent<Animator>();
        ConversationBoxOfVillainAnimator = ConversationBoxOfVillain.GetComponent<Animator>();
        BlackTransitionAnimator = BlackTransition.GetComponent<Animator>();

        hashConverBoxShow = Animator.StringToHash ("ConversationBoxShow");
        hashConverBoxHide = Animator.StringToHash ("ConversationBoxHide");

        hashTalk = Animator.StringToHash("talk");
        hashIdle = Animator.StringToHash("idle");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

    }

    void Start()
    {
        BlackTransition.SetActive (true);
        // Starts the overlay's hide state from its beginning, so the scene opens on the black
        // transition.
        BlackTransitionAnimator.Play (hashConverBoxHide, 0, 0);
        StartCoroutine (OnboardingProgress ());
    }

    IEnumerator OnboardingProgress ()
    {
        // All waits here use scaled time; with no slow motion the first drop comes at 20.5 s, the
        // second at 23.5 s, the explosion at 46.5 s and the line at 48.5 s.
        yield return new WaitForSeconds (2.5f);
        
        presentText.SetActive (true);

        yield return new WaitForSeconds (18f);

        GeneralData.instance.SpawnItems (new Vector3 (0, 8, 0), ItemManager.ItemType.upgrade);
        GeneralData.instance.SpawnGolds (new Vector3 (0, 8, 0),0,3,6);
        GeneralData.instance.SpawnGolds (new Vector3 (0, 8, 0),1,3,6);
        GeneralData.instance.SpawnGolds (new Vector3 (0, 8, 0),2,3,6);

        yield return new WaitForSeconds (3f);
        GeneralData.instance.SpawnItems (new Vector3 (1.5f, 8, 0), ItemManager.ItemType.upgrade);
        GeneralData.instance.SpawnGolds (new Vector3 (-1f, 8, 0),0,3,6);
        GeneralData.instance.SpawnGolds (new Vector3 (-1f, 8, 0),1,3,6);
        GeneralData.instance.SpawnGolds (new Vector3 (-1f, 8, 0),2,3,6);

        yield return new WaitForSeconds (23f);

        BigExplosion.SetActive (true);
        CameraShake.instance.Shake (2f, 0.3f, 0.15f);
        yield return new WaitForSeconds (2f);

        ShowConversationText (GetLocalizedValue("onboarding_introduction_2"),false,4f);
    }

    #region Conversation System
    public void EndOnbording ()
    {
        StartCoroutine(DelayLoadHome());
    }

    IEnumerator DelayLoadHome ()
    {
        // Counted from the call: the closing line starts at 2 s, the flag is saved at 8 s and the
        // home scene loads at 9.8 s, all in scaled time.
        yield return new WaitForSeconds (2f);
        ShowConversationText (GetLocalizedValue("onboarding_introduction_6"),false,3f);
        yield return new WaitForSeconds (6f);

        PlayerPrefs.SetInt("OnboardingComplete",1);
        BlackTransition.SetActive (true);
        BlackTransitionAnimator.Play (hashConverBoxShow, 0, 0);
        yield return new WaitForSeconds (1.8f);
        StaticFuntion.LoadSceneName("home");
    }


    public void ShowConversationText (string _fullText, bool slowMotion = false, float decay = 4f)
    {
        // Half time scale stretches the scaled-time waits here and in the scene, while the
        // real-time typing steps keep their pace; at timeScale 0.5 a 0.01 step gives 0.5 / 0.01 =
        // 50 physics steps per real second.
        if (slowMotion) {
            Time.timeScale = 0.5f;
            Time.fixedDeltaTime = 0.01f;
        }
        ConversationText.SetString (string.Empty);
        ConversationBox.SetActive (true);
        ConversationBoxAnimator.Play (hashConverBoxShow, 0, 0);

        StartCoroutine (ienumShowConversationText (_fullText, decay));
    }

    IEnumerator ienumShowConversationText (string fullText, float decay = 4f)
    {
        string currentText = string.Empty;

        yield return new WaitForSeconds (0.5f);
        characterAnimator.Play (hashTalk, 0, 0);
        audio_robot_caculating.Play ();

        // Runs Length + 1 times so the last step shows the whole string; for "Hi" it writes "",
        // "H", "Hi" over about 0.09 real seconds.
        for (int i = 0; i < fullText.Length + 1; i++) 
        {
            currentText = fullText.Substring (0, i);
            ConversationText.SetString (currentText);
            yield return new WaitForSecondsRealtime (0.03f);
            
        }
        audio_robot_caculating.Stop ();
        characterAnimator.Play (hashIdle, 0, 0);

        // The hold uses scaled time, so slow motion doubles it.
        yield return new WaitForSeconds (decay); //thời gian hiển thị box tn

        ConversationBoxAnimator.Play (hashConverBoxHide, 0, 0);
    }

    public void ShowConversationTextOfVillain (string _fullText)
    {
        ConversationTextOfVillain.SetString (string.Empty);
        ConversationBoxOfVillain.SetActive (true);
        ConversationBoxOfVillainAnimator.Play (hashConverBoxShow, 0, 0);

        StartCoroutine (ienumShowConversationTextOfVillain (_fullText));
    }

    /// <summary>
    /// Same reveal as the player box, but with no character animation and a fixed 3 s hold.
    /// </summary>
    IEnumerator ienumShowConversationTextOfVillain (string fullText)
    {
        string currentText = string.Empty;

        yield return new WaitForSeconds (0.5f);
        
        audio_robot_virtual_voice.Play ();

        for (int i = 0; i < fullText.Length + 1; i++) {
            currentText = fullText.Substring (0, i);
            ConversationTextOfVillain.SetString (currentText);
            yield return new WaitForSecondsRealtime (0.03f);
            
        }
        audio_robot_virtual_voice.Stop ();

        yield return new WaitForSeconds (3f);

        ConversationBoxOfVillainAnimator.Play (hashConverBoxHide, 0, 0);
    }

    void PlayAudioTyping (AudioSource audio)
    {
        // Returns early while the clip plays, so rapid calls do not restart it; each new play gets
        // a random volume in 0.2–0.3 and a pitch in 1.2–1.5.
        if (audio.isPlaying)
            return;

        audio.volume = UnityEngine.Random.Range (0.2f, 0.3f);
        audio.pitch = UnityEngine.Random.Range (1.2f, 1.5f);
        audio.Play ();
    }
    #endregion

    #region Load language text
    /// <summary>
    /// Expects JSON shaped as {"items":[{"key":...,"value":...}]}; Vietnamese systems get the
    /// Vietnamese asset and every other language the English one.
    /// </summary>
    void LoadLocalizedText()
    {
        LocalizationData loadasset;
        if (Application.systemLanguage == SystemLanguage.Vietnamese) {
            loadasset = JsonUtility.FromJson<LocalizationData> (textAsset_vi.text);
        } else {
            loadasset = JsonUtility.FromJson<LocalizationData> (textAsset_en.text);
        }

        localizeStringData = new Dictionary<string, string>();
        for (int i = 0; i < loadasset.items.Length; i++) {
            // Dictionary.Add throws on a repeated key, so each key may appear only once in an
            // asset.
            localizeStringData.Add (loadasset.items [i].key, loadasset.items [i].value);
        }
    }
    /// <summary>
    /// A missing key yields an empty string rather than an exception, so the conversation box then
    /// types nothing.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        string result = string.Empty;
        if (localizeStringData.ContainsKey (key)) {
            result = localizeStringData [key];
        }
        return result;
    }
    #endregion
}
