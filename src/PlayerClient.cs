/*
 * Drives the player's ship during a match: it takes damage and healing, swaps and upgrades the
 * active main and tiny ships, and runs the shield, bomb, help-box and super-power abilities with
 * their button counters and countdown fills. Awake builds the ship lists from child transforms,
 * picks the starting ships and loads support items, and it must run before any pickup or ability
 * call that indexes those lists. Pickups come in through OnTriggerEnter2D and fan out to the
 * switch, upgrade, heal and shield methods. In PVP and ARENA modes, health and upgrade changes are
 * also written to PlayerData.PvPInfo and pushed through PhotonClientApi while the battle state is
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;
using Button = UnityEngine.UI.Button;
using Debug = UnityEngine.Debug;
using VELDANIA.PVP;
using static FenriVex.Realtime.Client.VELDANIAPlayer;
using static FenriVex.Realtime.Client.PhotonClient;
using VELDANIA.Common.Utils;
using VELDANIA.Ship.TinyShip;
using VELDANIA.Ship.MainShip;
using VELDANIA.Ship;

public class PlayerClient : HealthManager
{
    /// <summary>
    /// Exactly this many children are read from ContentMainShip, and the tiny-ship constant below
    /// does the same for ContentTinyShip, so each content transform needs at least that many
    /// children.
    /// </summary>
    private const int maxMainShip = 10;
    private const int maxTinyShip = 4;
    public Transform ContentMainShip;
    public Transform ContentTinyShip;
    private List<GameObject> listMainShip;
    private List<GameObject> listTinyShip;
    /// <summary>
    /// An int so damage and healing stay whole; StartHealth is a float so currentHealth /
    /// StartHealth is float division.
    /// </summary>
    private int currentHealth;
    private float StartHealth;
    /// <summary>
    /// Starts at 1 and survives setHealth, so a later setHealth call keeps the current health
    /// fraction.
    /// </summary>
    private float percentHealth = 1;
    [HideInInspector]
    public int CurrentMainShip;
    public GameObject ShieldObj, MagnetObj, ShieldTraining;
    [HideInInspector]
    public bool UsingShield;
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened player.
    /// </summary>
    public static PlayerClient instance;
    public GameObject explosionPrefabs;
    public ParticleSystem superBomb;
    public GameObject btn_Shield, btn_Bomb, btn_HelpBox;
    [HideInInspector]
    public int totalShield, totalBomb, totalHelpBox;
    /// <summary>
    /// Shields collected during this run that are not yet used; ActiveShield spends these before it
    /// touches the saved shield count.
    /// </summary>
    int pickedupShield;
    public Transform UpgradeBar;
    /// <summary>
    /// Handles kept so a running shield or help-box cooldown can be stopped before a new one
    /// starts.
    /// </summary>
    Coroutine coroutineShield, coroutineCountDownHelpBox;
    public Image imgCountdownShield, imgCountdownSuper, imgCountdownBomb, imgCountdownHelpBox;

    public GameObject Effect_AddHealth;

    /// <summary>
    /// Set on the first hit that drops health to zero or below, so the death handling runs once
    /// until ReviveHealth or OnDisable clears it.
    /// </summary>
    bool is_died = false;

    [SerializeField]
    GameObject HitEffectAnimator;

    public GameObject ShowTextPrefab;

    void Awake()
    {
        // Ship lists must exist before ActiveShip indexes them, and in PVP or ARENA the UpgradeBar
        // must be replaced before CheckSupportItem lights its segments.
        instance = this;
        GetAllShip();

        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            // In PVP and ARENA the local upgrade bar and health bar are hidden, and the ones found
            // by name under the PVP manager's player UI are used in their place.
            UpgradeBar.gameObject.SetActive(false);
            UpgradeBar = RealTimePVPManager.instance.newUIPlayer.GetTransformRecursive("UpgradeBar");
            healthbar.parent.parent.gameObject.SetActive(false);
            healthbar = RealTimePVPManager.instance.newUIPlayer.GetTransformRecursive("CurrentHealthPlayer");
        }

        if (Training.instance != null)
        {
            // Training turns off the bomb and shield buttons here; SetFreeShield and SetFreeBomb
            // can turn them back on.
            btn_Bomb.GetComponent<Button>().interactable = false;
            btn_Shield.GetComponent<Button>().interactable = false;
        }

        // Clears any super-power flag left in the static from an earlier run.
        StaticVariable.Is_Super = false;
        ActiveShip();

        CheckSupportItem();
    }

    public void setHealth(int maxHealth)
    {
        // Uses the running health fraction, e.g. maxHealth 100 at percentHealth 1 gives 100; with
        // player assist on, StartHealth becomes 200 and currentHealth 200.
        StartHealth = maxHealth;
        currentHealth = Mathf.RoundToInt(maxHealth * percentHealth);

        if(RemoteConfigWrapper.shouldAssitPlayer(StaticVariable.Selected_Level))
        {
            int bonus_health = maxHealth * 2;
            StartHealth = bonus_health;
            currentHealth = Mathf.RoundToInt(bonus_health * percentHealth);
        }
    }

    void CheckSupportItem()
	{
		if (StaticVariable.bUsedMagnet)
		{
			MagnetObj.SetActive(true);
		}
		else
		{
			MagnetObj.SetActive(false);
		}

		if (StaticVariable.bUsedBooster)
		{
			// Booster starts the weapon at level 3, and the loop lights UpgradeBar children 0, 1
			// and 2.
			StaticVariable.StatusUpgrade = 3; //Booster :))
			for (int i = 1; i < StaticVariable.StatusUpgrade + 1; i++)
			{
				UpgradeBar.GetChild(i - 1).gameObject.SetActive(true);
			}
			if (StaticVariable.playmode == PlayMode.ARENA)
			{
				// In ARENA the starting level is also reported to the opponent.
				PlayerData.PvPInfo.booster = 3;
				PhotonClientApi.SendBattleCustomDataPlayer();
			}
		}
        else
        {
            StaticVariable.StatusUpgrade = 0;
        }

		// Shield and bomb stocks are loaded last, once the item flags have been read.
		CheckShieldBomb();
	}


    void ActiveShip()
    {
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            // ARENA takes both ship indices from PlayerData and skips the saved selection and the
            // test overrides.
            CurrentMainShip = PlayerData.MainShip;
            listMainShip[CurrentMainShip].SetActive(true);
            listTinyShip[PlayerData.TinyShip].SetActive(true);
            return;
        }

        // A test value of -1 means no override; otherwise the test index replaces the saved
        // selection. PlayerPrefs.GetInt returns 0 for a missing key, so ship 0 is the fallback.
        if (StaticVariable.TestMainShip == -1)
        {
            CurrentMainShip = PlayerPrefs.GetInt("SelectedMainShip");
            listMainShip[CurrentMainShip].SetActive(true);
            Debug.Log("mainship index " + CurrentMainShip);
        }
        else
        {
            CurrentMainShip = StaticVariable.TestMainShip;
            listMainShip[StaticVariable.TestMainShip].SetActive(true);
        }


        if (StaticVariable.TestTinyShip == -1)
        {
            listTinyShip[PlayerPrefs.GetInt("SelectedTinyShip")].SetActive(true);
        }
        else
        {
            listTinyShip[StaticVariable.TestTinyShip].SetActive(true);
        }
    }

    void GetAllShip()
    {
        listMainShip = new List<GameObject>();
        listTinyShip = new List<GameObject>();

        // Child order sets the index: child i of ContentMainShip is ship i, which the item switch
        // and the saved selections rely on.
        for (int i = 0; i < maxMainShip; i++)
        {
            listMainShip.Add(ContentMainShip.GetChild(i).gameObject);
        }

        for (int j = 0; j < maxTinyShip; j++)
        {
            listTinyShip.Add(ContentTinyShip.GetChild(j).gameObject);
        }
    }

    /// <summary>
    /// Runs the callback after timedelay seconds of scaled time; being a coroutine of this
    /// component, it does not fire if the object is disabled first.
    /// </summary>
    void DelayAction(float timedelay, System.Action callback)
    {
        StartCoroutine(CoroutineDelayAction(timedelay, callback));
    }

    IEnumerator CoroutineDelayAction(float timeDelay, System.Action callback)
    {
        yield return new WaitForSeconds(timeDelay);
        callback();
    }

    public void UpgradeClick()
    {
        // Raises the upgrade level by one, capped at 5; unlike UpgradeWeapon it neither lights the
        // bar nor changes the weapon.
        if (StaticVariable.StatusUpgrade < 5)
        {
            StaticVariable.StatusUpgrade++;
        }
        else
        {
            return;
        }
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        // The tag checks are separate ifs, but a collider carries one tag, so only one branch
        // applies per contact.
        if (_other.tag == "item")
        {
            EndGameManager.instance.AddScore(5);
            switch (_other.GetComponent<ItemManager>().TypeOfItem)
            {
                // weapon1 to weapon5 pick main ships 0 to 4, and tiny1 to tiny4 pick tiny ships 0
                // to 3.
                case ItemManager.ItemType.weapon1:
                    SwitchMainShip(0);
                    break;
                case ItemManager.ItemType.weapon2:
                    SwitchMainShip(1);
                    break;
                case ItemManager.ItemType.weapon3:
                    SwitchMainShip(2);
                    break;
                case ItemManager.ItemType.weapon4:
                    SwitchMainShip(3);
                    break;
                case ItemManager.ItemType.weapon5:
                    SwitchMainShip(4);
                    break;
                case ItemManager.ItemType.tiny1:
                    SwitchTinyShip(0);
                    break;
                case ItemManager.ItemType.tiny2:
                    SwitchTinyShip(1);
                    break;
                case ItemManager.ItemType.tiny3:
                    SwitchTinyShip(2);
                    break;
                case ItemManager.ItemType.tiny4:
                    SwitchTinyShip(3);
                    break;
                case ItemManager.ItemType.upgrade:
                    UpgradeWeapon(CurrentMainShip);
                    break;
                case ItemManager.ItemType.health:
                    // The heal amount comes from the remote config value "extra_health_bonus",
                    // read as a long and cast to int.
                    var getHealth = (int)RemoteConfigWrapper.Instance.GetValue("extra_health_bonus").LongValue;
                    AddHealth((int)getHealth);
                    break;
                case ItemManager.ItemType.superpower:
                    StartSuperPower(CurrentMainShip);
                    break;
                case ItemManager.ItemType.shield:
                    // An auto shield turns on a 5 second shield at once and restarts any that is
                    // running; otherwise the shield goes into stock and is counted as picked up.
                    if (_other.GetComponent<ItemManager>().autoShield)
                    {
                        if (coroutineShield != null)
                        {
                            StopCoroutine(coroutineShield);
                        }

                        coroutineShield = StartCoroutine(ThreadActiveShield(5));
                    }
                    else
                    {
                        totalShield++;
                        pickedupShield++;
                        btn_Shield.transform.GetChild(0).GetComponent<Text>().SetString(totalShield.ToString());
                        if (totalShield > 0)
                        {
                            btn_Shield.GetComponent<Button>().interactable = true;
                        }
                    }
                    break;
                // A bomb pickup only gives the score, sound and despawn shared by every item.
                case ItemManager.ItemType.boom:
                    break;
                default:
                    break;
            }
            SoundController.instance.GetItem();
            SimplePool.Despawn(_other.gameObject);
        }

        if (_other.tag == "coin")
        {
            EndGameManager.instance.AddScore(1);
            // With double coin on, a coin whose realValue is 3 adds 6.
            if (StaticVariable.bUsedDoubleCoin)
            {
                EndGameManager.instance.AddCoin(_other.GetComponent<CoinManager>().realValue * 2);
            }
            else
            {
                EndGameManager.instance.AddCoin(_other.GetComponent<CoinManager>().realValue);
            }
            SoundController.instance.GetCoin();
            SimplePool.Despawn(_other.gameObject);
        }

        if (_other.tag == "gem")
        {
            EndGameManager.instance.AddScore(5);
            int gemValue = _other.GetComponent<CoinManager>().realValue;
            EndGameManager.instance.AddGem(gemValue);
            SoundController.instance.GetCoin();

            // A pooled text is spawned at the gem's position to show the gem value.
            var showText = SimplePool.Spawn(ShowTextPrefab, _other.transform.position, Quaternion.identity);
            var script = showText.GetComponent<ShowTextAnimation>();
            script.SetTextValue(gemValue);

            SimplePool.Despawn(_other.gameObject);
        }

		if (_other.tag == "ShipCard")
		{
			// A ship card grants one card for its index and calls OnDecay rather than going back
			// to the pool here.
			ShipCardItem cardShip = _other.GetComponent<ShipCardItem>();
			CardShipManager.SetCardMainShip(cardShip.index, 1);
			SoundController.instance.GetItem();
			cardShip.OnDecay();
		}
    }

    public override void DecreaHealth(int bullet_damage)
    {
        // Shielded hits are ignored entirely: no hit effect, no UnDamaged change and no health
        // loss.
        if (UsingShield)
        {
            return;
        }

        // The hit effect is only turned on when inactive, so a second hit while it is showing does
        // not restart it.
        if (!HitEffectAnimator.activeSelf) {
            HitEffectAnimator.SetActive(true);
        }

        LevelManager.instance.UnDamaged = false;
        if (StaticVariable.playmode == PlayMode.ONBOARDING)
        {
            // Before the onboarding hurt flag is set, every hit deals 2 and health is clamped to
            // 10..100, so the player cannot die there; afterwards full damage applies.
            if (Singleton<OnboardingManager>.instance.isHurt == false)
            {
                bullet_damage = 2;
                currentHealth -= (bullet_damage);
                currentHealth = Mathf.Clamp(currentHealth, 10, 100);
            }
            else
            {
                currentHealth -= (bullet_damage);
            }
        }
        else
        {
            currentHealth -= (bullet_damage);
        }
        if (currentHealth <= 0 && !is_died)
        {
            is_died = true;
            // Outside PVP and ARENA, death opens the revive screen; in PVP modes it reports the
            // result instead.
            if (StaticVariable.playmode != PlayMode.PVP_MODE && StaticVariable.playmode != PlayMode.ARENA)
            {
                EndGameManager.instance.ShowRevive();
            }

            healthbar.localScale = new Vector3(0, 1, 1);
            GeneralData.instance.SpawnExplosion("Explosion_Player", this.transform.position);
            if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
            {
                if (PlayerData.Battle.state == 0)
                {
                    PlayerData.isDied = 1;
                    PlayerData.isWin = 0;
                    PlayerData.PvPInfo.gold = EndGameManager.instance.totalCoinCollected;
                    PlayerData.PvPInfo.score = EndGameManager.instance.totalScore;
                    // Percent of enemies destroyed, floored, e.g. 7 killed of 20 gives 35.
                    PlayerData.PvPInfo.destroyEnemyPercent = Mathf.FloorToInt(LevelManager.instance.totalEnemyKilled * 100 / (float)LevelManager.instance.totalEnemyInGame);
                    PlayerData.PvPInfo.health = 0;
                    PhotonClientApi.SendBattleFinished();
                    PhotonClientApi.SendBattleCustomDataPlayer();
                    // Death is reported only while the battle state is 0, as a loss with health 0,
                    // and then the opponent's answer is awaited for 3 seconds.
                    RealTimePVPManager.instance.WaitOpponentRespone(false, 3f);
                }
            }
            // Returning here leaves percentHealth at its value before the fatal hit.
            return;
        }

        // For example, currentHealth 150 of StartHealth 200 gives 0.75, sent to the opponent as 75
        // and shown as the bar's x scale.
        percentHealth = Mathf.Clamp01(currentHealth / StartHealth);
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            if (PlayerData.Battle.state == 0)
            {
                PlayerData.PvPInfo.health = Mathf.RoundToInt(percentHealth * 100);
                PhotonClientApi.SendBattleCustomDataPlayer();
            }
        }
        healthbar.localScale = new Vector3(percentHealth, 1, 1);
    }

    void SwitchMainShip(int index)
    {
        // Picking up the weapon of the ship already in use counts as an upgrade rather than a
        // switch.
        if (listMainShip[index].activeSelf)
        {
            UpgradeWeapon(index);
            return;
        }

        // Switching ships ends the super-power state and hides its countdown.
        imgCountdownSuper.transform.parent.gameObject.SetActive(false);
        StaticVariable.Is_Super = false;
        listMainShip[CurrentMainShip].SetActive(false);
        listMainShip[index].SetActive(true);
        CurrentMainShip = index;
    }

    void SwitchTinyShip(int _currentTinyShip)
    {
        // Everything is turned off first so exactly one tiny ship is active, even when the same
        // one is picked again.
        for (int i = 0; i < listTinyShip.Count; i++)
        {
            listTinyShip[i].SetActive(false);
        }
        listTinyShip[_currentTinyShip].SetActive(true);
    }

    void StartSuperPower(int mainship)
    {
        // A second super pickup while one is running does nothing; the countdown clears the flag
        // after 5 seconds.
        if (StaticVariable.Is_Super)
        {
            return;
        }
        StaticVariable.Is_Super = true;
        StartCoroutine(CountdownSuper());
        listMainShip[mainship].GetComponent<BaseShipWeapon>().StartSuper();
    }

    /// <summary>
    /// Fill goes from 1 down to 0 over 5 seconds, e.g. 2.5 seconds left gives 0.5; t can end
    /// slightly below zero, so the fill is set to 0 after the loop.
    /// </summary>
    IEnumerator CountdownSuper()
    {
        imgCountdownSuper.transform.parent.gameObject.SetActive(true);
        var t = 5f;

        while (t > 0)
        {
            t -= Time.deltaTime;

            imgCountdownSuper.fillAmount = t / 5f;

            yield return null;
        }

        imgCountdownSuper.fillAmount = 0;
        imgCountdownSuper.transform.parent.gameObject.SetActive(false);
        StaticVariable.Is_Super = false;
    }

    void UpgradeWeapon(int mainship)
    {
        // The upgrade level is capped at 5, and the UpgradeBar must have at least 5 children for
        // the loop below.
        if (StaticVariable.StatusUpgrade >= 5)
        {
            return;
        }
        StaticVariable.StatusUpgrade++;
        // For example, going from level 2 to 3 lights children 0, 1 and 2.
        for (int i = 1; i < StaticVariable.StatusUpgrade + 1; i++)
        {
            UpgradeBar.GetChild(i - 1).gameObject.SetActive(true);
        }

        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            if (PlayerData.Battle.state == 0)
            {
                PlayerData.PvPInfo.booster = StaticVariable.StatusUpgrade;
                PhotonClientApi.SendBattleCustomDataPlayer();
            }
        }

        // During super power the new level is recorded and shown but not passed to the ship's
        // weapon.
        if (StaticVariable.Is_Super)
        {
            return;
        }
        listMainShip[mainship].GetComponent<BaseShipWeapon>().UpgradeWeapon(StaticVariable.StatusUpgrade);
    }

    public void StopSpawnBulletMainShip()
    {
        listMainShip[CurrentMainShip].GetComponent<BaseShipWeapon>().PauseFire();
    }

    public void StopSpawnBulletTinyShip()
    {
        // Only the first active tiny ship in list order is stopped; ships 0 and 1 stop all their
        // coroutines, while ships 2 and 3 use their controllers' StopFire.
        if (listTinyShip[0].activeSelf)
        {
            listTinyShip[0].GetComponent<TinyShip1>().StopAllCoroutines();
        }
        else if (listTinyShip[1].activeSelf)
        {
            listTinyShip[1].GetComponent<TinyShip2>().StopAllCoroutines();
        }
        else if (listTinyShip[2].activeSelf)
        {
            listTinyShip[2].GetComponent<TinyShip3Controller>().StopFire();
        }
        else if (listTinyShip[3].activeSelf)
        {
            listTinyShip[3].GetComponent<TinyShip4Controller>().StopFire();
        }
    }

    IEnumerator ThreadActiveShield(float timeShield)
    {
        // Also puts the time scale back to normal, sets the physics step to 0.02 seconds and
        // widens the collider from 0.3 to 0.7 while the shield lasts.
        UsingShield = true;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        GetComponent<CircleCollider2D>().radius = 0.7f;

        ShieldObj.SetActive(true);
        var time = timeShield;
        // The fill runs from 0.25 down to 0: for a 5 second shield, 2.5 seconds left gives 2.5 /
        // 20 = 0.125.
        imgCountdownShield.fillAmount = 0.25f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            imgCountdownShield.fillAmount = time / (4 * timeShield);
            yield return null;
        }
        // These reset steps run only when the timer finishes; callers that stop this coroutine
        // start a new one right away, and that new run sets the shield state again.
        ShieldObj.SetActive(false);

        UsingShield = false;

        GetComponent<CircleCollider2D>().radius = 0.3f;
    }

    /// <summary>
    /// The training shield has no timer; it stays on until BreakShieldTrain undoes the same three
    /// changes.
    /// </summary>
    public void ActiveShieldTrain()
    {
        UsingShield = true;
        ShieldTraining.SetActive(true);
        GetComponent<CircleCollider2D>().radius = 0.7f;
    }

    public void BreakShieldTrain()
    {
        UsingShield = false;
        ShieldTraining.SetActive(false);
        GetComponent<CircleCollider2D>().radius = 0.3f;
    }

    public void ActiveShield()
    {
        // In training, the shield is the free one and also moves the tutorial to its next step.
        if (Training.instance != null)
        {
            ActiveFreeShield();
            Training.instance.StartTrainingStep3();
            return;
        }

        if (coroutineShield != null)
        {
            StopCoroutine(coroutineShield);
        }
        totalShield--;
        // Shields picked up in this run are spent first. For example, with 2 saved and 1 picked
        // up, the first use only lowers pickedupShield and the second lowers the saved count.
        // ARENA never changes the saved count.
        if (pickedupShield == 0)
        {
            if (StaticVariable.playmode != PlayMode.ARENA)
            {
                StaticFuntion.SetItemPrefs("shield", -1);
            }
        }
        else
        {
            pickedupShield--;
        }
        btn_Shield.transform.GetChild(0).GetComponent<Text>().SetString(totalShield.ToString());
        if (totalShield == 0)
        {
            btn_Shield.GetComponent<Button>().interactable = false;
        }
        coroutineShield = StartCoroutine(ThreadActiveShield(5));

        FireBaseLogEvent.LogEventStringParameter("action_use_item", "item_type", "shield");
    }

    void ActiveMagnet()
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 3);
        foreach (var _col in cols)
        {
            if (_col.tag == "coin")
            {
            }
        }
    }

    /// <summary>
    /// A revive gives a shield of the given length, replacing any shield that is running.
    /// </summary>
    void ActiveShieldRevive(float timeActive)
    {
        if (coroutineShield != null)
        {
            StopCoroutine(coroutineShield);
        }
        coroutineShield = StartCoroutine(ThreadActiveShield(timeActive));
    }

    public void ActiveBomb()
    {
        // In training the bomb is free and ends the tutorial.
        if (Training.instance != null)
        {
            ActiveFreeBomb();
            Training.instance.TrainDone();
            return;
        }

        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        DailyQuestInGame.instance.SetConquest(DailyQuestKey.UseBomb, 1);
        AchievementInGame.instance.SetConquest(AchievementKey.UseNuclearBomb, 1);

        CameraShake.instance.Shake(1.2f, 0.2f, 0.35f);

        // One bomb is spent and, outside ARENA, taken from the saved stock; the superBomb particle
        // object is turned on, and the button is locked for 3 seconds by countdownBomb.
        totalBomb--;
        if (StaticVariable.playmode != PlayMode.ARENA)
        {
            StaticFuntion.SetItemPrefs("bomb", -1);
        }
        btn_Bomb.transform.GetChild(0).GetComponent<Text>().SetString(totalBomb.ToString());
        if (totalBomb == 0)
        {
            btn_Bomb.GetComponent<Button>().interactable = false;
        }
        superBomb.gameObject.SetActive(true);
        StartCoroutine(countdownBomb());

        FireBaseLogEvent.LogEventStringParameter("action_use_item", "item_type", "bomb");
    }

    IEnumerator countdownBomb()
    {
        // Fill runs from 1 to 0 over 3 seconds; at the end the button comes back only if bombs
        // remain at that moment.
        var t = 3f;
        imgCountdownBomb.gameObject.SetActive(true);
        btn_Bomb.GetComponent<Button>().interactable = false;
        while (t > 0)
        {
            t -= Time.deltaTime;
            imgCountdownBomb.fillAmount = t / 3f;
            yield return null;
        }
        imgCountdownBomb.gameObject.SetActive(false);
        if (totalBomb > 0)
        {
			btn_Bomb.GetComponent<Button>().interactable = true;
		}
    }

    public void CheckShieldBomb()
    {
        // The ARENA value of 1 set here is kept only when the matching item flag is on; with the
        // flag off the count becomes 0.
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            totalShield = 1;
            totalBomb = 1;
        }

        if (StaticVariable.bUsedShield)
        {
            // Saved stock is capped at 3 per match, e.g. 5 saved gives 3 and 2 saved gives 2.
            if (PlayerPrefs.GetInt("shield") >= 3)
                totalShield = 3;
            else
                totalShield = PlayerPrefs.GetInt("shield");

            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                totalShield = 1;
            }
        }
        else
        {
            totalShield = 0;
        }

        if (StaticVariable.bUsedBomd)
        {
            if (PlayerPrefs.GetInt("bomb") >= 3)
                totalBomb = 3;
            else
                totalBomb = PlayerPrefs.GetInt("bomb");

            if (StaticVariable.playmode == PlayMode.ARENA)
            {
                totalBomb = 1;
            }
        }
        else
        {
            totalBomb = 0;
        }


        if (totalShield > 0)
        {
            btn_Shield.GetComponent<Button>().interactable = true;
        }
        else
        {
            btn_Shield.GetComponent<Button>().interactable = false;
        }
        btn_Shield.transform.GetChild(0).GetComponent<Text>().SetString(totalShield.ToString());
        if (totalBomb > 0)
        {
            btn_Bomb.GetComponent<Button>().interactable = true;
        }
        else
        {
            btn_Bomb.GetComponent<Button>().interactable = false;
        }
        btn_Bomb.transform.GetChild(0).GetComponent<Text>().SetString(totalBomb.ToString());
    }

    /// <summary>
    /// Grants exactly one shield and makes the button clickable and able to receive touches.
    /// </summary>
    public void SetFreeShield()
    {
        totalShield = 1;
        btn_Shield.GetComponent<Button>().interactable = true;
        btn_Shield.GetComponent<Image>().raycastTarget = true;
        btn_Shield.transform.GetChild(0).GetComponent<Text>().SetString("1");
    }

    public void SetFreeBomb()
    {
        totalBomb = 1;
        btn_Bomb.GetComponent<Button>().interactable = true;
        btn_Bomb.GetComponent<Image>().raycastTarget = true;
        btn_Bomb.transform.GetChild(0).GetComponent<Text>().SetString("1");
    }

    /// <summary>
    /// Same as ActiveBomb but leaves saved stock, quests and analytics alone and uses a single
    /// camera shake.
    /// </summary>
    public void ActiveFreeBomb()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        CameraShake.instance.ShakeOnce();

        totalBomb--;
        btn_Bomb.transform.GetChild(0).GetComponent<Text>().SetString(totalBomb.ToString());
        if (totalBomb == 0)
        {
            btn_Bomb.GetComponent<Button>().interactable = false;
        }
        superBomb.gameObject.SetActive(true);
        StartCoroutine(countdownBomb());
    }

    /// <summary>
    /// Same as ActiveShield but leaves the saved stock and the picked-up counter alone.
    /// </summary>
    public void ActiveFreeShield()
    {
        if (coroutineShield != null)
        {
            StopCoroutine(coroutineShield);
        }
        totalShield--;
        btn_Shield.transform.GetChild(0).GetComponent<Text>().SetString(totalShield.ToString());
        if (totalShield == 0)
        {
            btn_Shield.GetComponent<Button>().interactable = false;
        }
        coroutineShield = StartCoroutine(ThreadActiveShield(5));
    }

    public void ReviveHealth(int percent)
    {
        is_died = false;
        // percent is out of 100, e.g. StartHealth 200 at 50 gives currentHealth 100 and a bar at
        // 0.5; clearing is_died lets a later death be handled again.
        percentHealth = percent / 100f;
        currentHealth = Mathf.RoundToInt(StartHealth * percentHealth);
        healthbar.localScale = new Vector3((currentHealth / StartHealth), 1, 1);
        ActiveShieldRevive(3f);
    }

    public void AddHelpBox()
    {
        // The first help box shows the button, and later ones replay the "AddHelpBox" animation
        // from its start; any running cooldown is cancelled so the new box can be used at once.
        totalHelpBox++;
        if (!btn_HelpBox.activeSelf)
        {
            btn_HelpBox.SetActive(true);
        }
        else
        {
            btn_HelpBox.GetComponent<Animator>().Play("AddHelpBox", 0, 0);
        }
        btn_HelpBox.transform.GetChild(0).GetComponent<Text>().SetString(totalHelpBox.ToString());

        if (coroutineCountDownHelpBox != null)
        {
            StopCoroutine(coroutineCountDownHelpBox);
        }
        imgCountdownHelpBox.gameObject.SetActive(false);
        btn_HelpBox.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// The fill divides by 3, so with the 3 seconds that UsingHelpBox passes it runs from 1 to 0;
    /// totalItem is the count passed in when the cooldown starts.
    /// </summary>
    IEnumerator countdownItem(Image fillImage, GameObject btn_Item, float timeCountDown, int totalItem)
    {
        var t = timeCountDown;
        fillImage.gameObject.SetActive(true);
        btn_Item.GetComponent<Button>().interactable = false;
        while (t > 0)
        {
            t -= Time.deltaTime;
            fillImage.fillAmount = t / 3f;
            yield return null;
        }
        fillImage.gameObject.SetActive(false);
        if (totalItem > 0)
        {
            btn_Item.GetComponent<Button>().interactable = true;
        }
    }

    public void UsingHelpBox()
    {
        totalHelpBox--;
        btn_HelpBox.transform.GetChild(0).GetComponent<Text>().SetString(totalHelpBox.ToString());

        // Random.Range with ints gives 0..99, so this branch is taken half the time; it spawns a
        // support ship at (0, -20, 0) if none is active, otherwise it heals.
        if (Random.Range(0, 100) < 50)
        {
            if (SupportShip.instance == null || !SupportShip.instance.gameObject.activeSelf)
            {
                SimplePool.Spawn(GeneralData.instance.SupportShipPrefab, new Vector3(0, -20, 0), Quaternion.identity);
            }
            else
            {
                // The heal is 40 to 69, since the int form of Random.Range excludes its upper
                // bound.
                int randomHealth = Random.Range(40, 70);
                AddHealth(randomHealth);
            }
        }
        else
        {
            int randomHealth = Random.Range(40, 70);
            AddHealth(randomHealth);
        }

        coroutineCountDownHelpBox = StartCoroutine(countdownItem(imgCountdownHelpBox, btn_HelpBox, 3f, totalHelpBox));
    }

    public void AddHealth(int _value)
    {
        // The effect is turned off and on again so it restarts even if it is still playing.
        if (Effect_AddHealth.activeSelf)
        {
            Effect_AddHealth.SetActive(false);
        }
        Effect_AddHealth.SetActive(true);
        var healthPlus = _value;
        currentHealth += healthPlus;
        var max = (int)StartHealth;
        // Health is clamped to 0..StartHealth, e.g. 180 + 50 of 200 gives 200 and a full bar.
        currentHealth = Mathf.Clamp(currentHealth, 0, max);

        percentHealth = Mathf.Clamp01(currentHealth / StartHealth);
        healthbar.localScale = new Vector3((float)percentHealth, 1, 1);

        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
        {
            if (PlayerData.Battle.state == 0)
            {
                PlayerData.PvPInfo.health = Mathf.RoundToInt(percentHealth * 100);
                PhotonClientApi.SendBattleCustomDataPlayer();
            }
        }
    }

    private void OnEnable()
    {
        // On re-enable, a help-box cooldown is cleared if boxes remain, and the button is enabled
        // again.
        if (totalHelpBox > 0)
        {
            imgCountdownHelpBox.fillAmount = 0;
            imgCountdownHelpBox.gameObject.SetActive(false);
            btn_HelpBox.GetComponent<Button>().interactable = true;
        }
    }

    private void OnDisable()
    {
        // Resets the super and bomb countdown UI, the super flag and the death guard, so the next
        // enable starts from a clean state.
        imgCountdownSuper.fillAmount = 0;
        imgCountdownSuper.transform.parent.gameObject.SetActive(false);

        imgCountdownBomb.fillAmount = 0;
        imgCountdownBomb.gameObject.SetActive(false);
        if (totalBomb > 0)
        {
            btn_Bomb.GetComponent<Button>().interactable = true;
        }

        StaticVariable.Is_Super = false;
        is_died = false;
    }

    /// <summary>
    /// Ends any super power and pauses the current main ship's weapon; ContinueFire restarts it.
    /// </summary>
    public void StopFire()
    {
        imgCountdownSuper.transform.parent.gameObject.SetActive(false);
        StaticVariable.Is_Super = false;
        listMainShip[CurrentMainShip].GetComponent<BaseShipWeapon>().PauseFire();
    }

    public void ContinueFire() {
        listMainShip[CurrentMainShip].GetComponent<BaseShipWeapon>().StartFire();
    }
}
