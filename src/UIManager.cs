/*
 * Runs the in-game overlay. It handles pausing and resuming time and audio, and a rank A skill
 * button that hides behind a radial cooldown overlay after each use. It also adds play time to the
 * "onlinerewardtimer" PlayerPrefs total, using minusTimer as a checkpoint of Time.time that is
 * shared through OnlineReward.minusTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using VELDANIA;
using VELDANIA.Common.Utils;
using VELDANIA.Ship.MainShip;

public class UIManager : MonoBehaviour
{
    public GameObject imgSetting;
    public GameObject LockCanvas;
    public GameObject containSkillRankA;

    Button bt_useSkillRankA;
    Image img_iconSkill;
    Image img_overlaySkill;

    public static UIManager instance;

    /// <summary>
    /// Whole seconds of Time.time at the last point play time was added to the stored total.
    /// </summary>
    int minusTimer;

    float timeCountDownSkillRankA;
    Coroutine coro_countdownskill;

    private void Awake()
    {
        // Only the first UIManager becomes the static instance. Later ones still wire their own
        // components.
        if(instance==null)
        {
            instance = this;
        }

        getAllComponent();
    }

    private void OnEnable()
    {
        minusTimer = (int)OnlineReward.minusTimer;
    }

    private void getAllComponent()
    {
        bt_useSkillRankA = containSkillRankA.transform.GetTransformRecursive("bt_useSkill").GetComponent<Button>();
        img_iconSkill = containSkillRankA.transform.GetTransformRecursive("img_iconSkill").GetComponent<Image>();
        img_overlaySkill = containSkillRankA.transform.GetTransformRecursive("img_overlaySkill").GetComponent<Image>();

        // Each click uses the skill and restarts the cooldown with the duration saved by
        // ActiveSkillMainShipRankA.
        bt_useSkillRankA.onClick.AddListener(SkillRankAClickEvent);
    }

    private void SkillRankAClickEvent()
    {
        BaseMainShip.instance.UseSkillRankA();
        if(coro_countdownskill!=null)
        {
            StopCoroutine(coro_countdownskill);
        }
        coro_countdownskill = StartCoroutine(ie_countDownSkill(timeCountDownSkillRankA));
    }

    /// <summary>
    /// Adds the seconds since the last checkpoint, then moves the checkpoint. With a stored 100,
    /// Time.time 250 and checkpoint 40, the total becomes 310 and the checkpoint becomes 250.
    /// </summary>
    private void OnDisable()
    {
        PlayerPrefs.SetInt("onlinerewardtimer", PlayerPrefs.GetInt("onlinerewardtimer") + Mathf.RoundToInt(Time.time) - minusTimer);
        minusTimer = Mathf.RoundToInt(Time.time);
        OnlineReward.minusTimer = minusTimer;
    }

    /// <summary>
    /// Shows the skill panel and starts a cooldown at once, so the skill cannot be used until it
    /// ends. Icons are swapped only when a sprite exists for that index.
    /// </summary>
    public void ActiveSkillMainShipRankA(int indexskill,float timecountdown)
    {
        timeCountDownSkillRankA = timecountdown;
        containSkillRankA.SetActive(true);
        if(SpriteVELDANIAManager.instance.spriteSkillRankAInGame[indexskill]!=null)
        {
            img_iconSkill.sprite = SpriteVELDANIAManager.instance.spriteSkillRankAInGame[indexskill];
            img_overlaySkill.sprite = SpriteVELDANIAManager.instance.spriteSkillRankAInGame[indexskill];
            bt_useSkillRankA.image.sprite = SpriteVELDANIAManager.instance.spriteSkillRankAInGame[indexskill];
        }

        if(coro_countdownskill!=null)
        {
            StopCoroutine(coro_countdownskill);
        }
        coro_countdownskill = StartCoroutine(ie_countDownSkill(timecountdown));
    }

    public void DisableSkillMainShipRankA()
    {
        containSkillRankA.SetActive(false);
        // Stops every coroutine on this component, the cooldown included, so the button stays
        // hidden until the next activation.
        StopAllCoroutines();
    }

    /// <summary>
    /// The overlay fill drains from 1 to 0 while the button is hidden. With a 5-second cooldown,
    /// the fill is 0.6 after 2 seconds. Time.deltaTime is 0 while paused, so the cooldown freezes
    /// during a pause.
    /// </summary>
    IEnumerator ie_countDownSkill(float timecountdown)
    {
        img_overlaySkill.fillAmount = 1f;
        bt_useSkillRankA.gameObject.SetActive(false);
        float t = timecountdown;
        while(t>0)
        {
            img_overlaySkill.fillAmount = t/ timecountdown;
            t -= Time.deltaTime;
            yield return null;
        }
        img_overlaySkill.fillAmount = 0f;
        bt_useSkillRankA.gameObject.SetActive(true);
    }

    public void ShowPause()
    {
        
        StaticVariable.isPause = true;
        // A timeScale of 0 freezes gameplay and any timers driven by Time.deltaTime, and pausing
        // the AudioListener mutes all audio.
        Time.timeScale = 0f;
        AudioListener.pause = true;
        imgSetting.SetActive(true);
    }

    public void Resume()
    {
        StaticVariable.isPause = false;
        imgSetting.SetActive(false);
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background adds elapsed play time the same way OnDisable does.
        if (pauseStatus)
        {
            PlayerPrefs.SetInt("onlinerewardtimer", PlayerPrefs.GetInt("onlinerewardtimer") + Mathf.RoundToInt(Time.time) - minusTimer);
            minusTimer = Mathf.RoundToInt(Time.time);
            OnlineReward.minusTimer = minusTimer;
        }
    }
}
