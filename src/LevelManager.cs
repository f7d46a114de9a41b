/*
 * Runs a single play session of the shooter: it loads a level's wave data from an XML text asset,
 * spawns each wave's enemies, environments and rescue boxes along scene orbits, and moves to the
 * next wave or boss when the live enemy count reaches zero. Awake, then Start, do the setup:
 * quests, level data and the first SpawnWave. After that, enemy removals call
 * CheckTotalEnemyInWave, which calls SpawnWave again. Endless mode instead builds shuffled
 * segments of waves, each ending in a boss. BossEndLessDied and changeBG carry play across a cloud
 * transition into the next segment, reshuffling once every segment has been played. The static
 * instance, currentWave, current_segmentEndless and totalEnemyActive are the state these methods
 * share.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using DataXMl;
using UnityEngine.UI;
using VELDANIA.PVP;
using FenriVex.Realtime.Client;
using System.Linq;
using Spine.Unity;
using GameLibs;


/// <summary>
/// Scene-level controller reached through the static instance, which Awake sets; it also keeps the
/// enemy counters used by the PvP progress report.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so any lookup through it before this object wakes sees null or the previous
    /// scene's manager.
    /// </summary>
    public static LevelManager instance = null;
    public GameObject BOSSGameobject;
    /// <summary>
    /// Enemies still alive in the current wave. SpawnWave sets it from the wave's precomputed total
    /// and CheckTotalEnemyInWave counts it down.
    /// </summary>
    [HideInInspector]
    public int totalEnemyActive;
    /// <summary>
    /// Index of the wave being played. In endless mode it indexes the current segment's waves;
    /// otherwise it indexes waveLevel.waves.
    /// </summary>
    [HideInInspector]
    public int currentWave;
    [HideInInspector]
    public List<Transform> listEnemy = new List<Transform>();

    [HideInInspector]
    public WaveLevel waveLevel;

    [HideInInspector]
    public bool UnDamaged;

    /// <summary>
    /// Level-wide count of countable enemies. Awake adds one for a boss, and LoadDataLevelInGame
    /// adds each wave's total and subtracts the non-combat ids.
    /// </summary>
    [HideInInspector]
    public int totalEnemyInGame;
    [HideInInspector]
    public int cntEnemyKilled = 0;
    [HideInInspector]
    public bool PassLevel;

    [HideInInspector]
    public float timestartLevel;

    /// <summary>
    /// Scene orbit sets indexed by wave id; LoadDataLevelInGame binds each orbit in the data to
    /// ListWaveOrbit[wave.id].orbit[orbit.id].
    /// </summary>
    public List<WaveOrbit> ListWaveOrbit = new List<WaveOrbit>();
    /// <summary>
    /// Backgrounds indexed by a segment's mapType; endless mode keeps exactly one of them active at
    /// a time.
    /// </summary>
    [SerializeField]
    private List<GameObject> ListBackGround;
    private int nextBackGround;
    /// <summary>
    /// Setting the kill count also pushes battle progress in PvP and Arena play, but only while the
    /// battle state is 0 and the count has not passed the level total.
    /// </summary>
    public int totalEnemyKilled
    {
        get { return cntEnemyKilled; }
        set
        {
            cntEnemyKilled = value;
            if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
            {
                if (FenriVex.Realtime.Client.VELDANIAPlayer.PlayerData.Battle.state == 0)
                    if (totalEnemyKilled <= totalEnemyInGame)
                    {
                        // Progress is a floored percentage, for example 7 kills of 20 gives
                        // floor(700 / 20) = 35.
                        FenriVex.Realtime.Client.VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent = Mathf.FloorToInt((float)(totalEnemyKilled * 100) / totalEnemyInGame);
                        FenriVex.Realtime.Client.PhotonClient.PhotonClientApi.SendBattleCustomDataPlayer();
                    }
            }
        }
    }

    #region endless mode
    /// <summary>
    /// Count of endless waves cleared. It starts at 1, goes up by one per cleared wave (two when a
    /// black-hole wave is skipped) and by one per boss kill.
    /// </summary>
    private int totalWaveDoneEndless = 1;
    /// <summary>
    /// Full length of the cloud transition; each half, in and out, takes half of it (3.5 seconds).
    /// </summary>
    private float durationchangeBackground = 7.0f;
    private List<SegmentEndless> listSegmentEndless = new List<SegmentEndless>();
    private GameObject currentBossEndless;
    private GameObject currentFixedMapEndless;
    public GameObject CloudChangeBackground;
    public GameObject bonustarAnimator;
    /// <summary>
    /// Gems added on every endless boss kill; the star reward instead grows with countBossDie.
    /// </summary>
    private int RewardGemEndless = 2;
    private int countBossDie = 0;
    #endregion

    /// <summary>
    /// Resets time scale and physics step so that slow motion left over from a previous scene does
    /// not carry over.
    /// </summary>
    private void Awake()
    {
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        timestartLevel = Time.time;
        instance = this;
        UnDamaged = true;
        // Reads as BOSSGameobject != null || (Arena && arenaBossID >= 0), because && binds tighter
        // than ||. Either way the boss counts as one enemy toward the level total.
        if (BOSSGameobject != null||StaticVariable.playmode==PlayMode.ARENA && VELDANIAPlayer.PlayerData.Battle.arenaBossID >= 0)
        {
            totalEnemyInGame++;
        }
        SetBgMusic();
    }
    /// <summary>
    /// Records the mode being played, then loads and starts the first wave. In BOSS_EVENT mode it
    /// returns before any wave data is loaded.
    /// </summary>
    void Start()
    {
        StaticVariable.playmodeBefore = StaticVariable.playmode;
        if (StaticVariable.playmode == PlayMode.BOSS_EVENT)
            return;
        currentWave = 0;

        SetQuest();
        LoadDataLevelInGame();

        // ShuffleAllWaves raises Choose_difficultly, so it is put back to 0 afterwards; later
        // reshuffles from changeBG then raise it to 1 and then 2.
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            ShuffleAllWaves();
            CleanEnemyInOrbit();
            StaticVariable.Choose_difficultly = 0;
            // Shows the background of the first shuffled segment; SpawnWave(0) then starts that
            // segment's first wave.
            ListBackGround[listSegmentEndless[current_segmentEndless].mapType].SetActive(true);
            ActiveFixedMap();
        }

        SpawnWave(currentWave);
    }

    /// <summary>
    /// Hides the previous segment's fixed map, if any, and shows the current segment's map at the
    /// origin when its idFixedMapEndless is 0 or more (-1 means none).
    /// </summary>
    void ActiveFixedMap()
    {
        //disable
        if (currentFixedMapEndless != null)
            currentFixedMapEndless.SetActive(false);
        //enable
        if (listSegmentEndless[current_segmentEndless].idFixedMapEndless >= 0)
        {
            currentFixedMapEndless = fixedMapsEndless[listSegmentEndless[current_segmentEndless].idFixedMapEndless];
            currentFixedMapEndless.transform.position = Vector3.zero;
            currentFixedMapEndless.SetActive(true);
        }
    }
    /// <summary>
    /// Rebuilds the endless run as a shuffled list of segments and resets currentWave and
    /// current_segmentEndless to 0. Each call raises Choose_difficultly by one, up to 2.
    /// </summary>
    void ShuffleAllWaves()
    {
        StaticVariable.Choose_difficultly++;
        StaticVariable.Choose_difficultly = Mathf.Clamp(StaticVariable.Choose_difficultly, 0, 2);
        var waves = new List<WaveData>();
        listSegmentEndless = new List<SegmentEndless>();
        CleanEnemyInOrbit();
        currentWave = 0;
        current_segmentEndless = 0;
        int mapIndex = 0;
        int[] index_map = { 0, 1, 2 };
        int[] index_boss = { 0, 1, 2, 3 };
        int[] index_boss_mapEvent = { 5, 6, 7 };

        // Shuffles the order of map types, regular bosses and event bosses, so the assignments
        // below change from run to run.
        StaticFuntion.ShuffleArray(ref index_map);
        StaticFuntion.ShuffleArray(ref index_boss);
        StaticFuntion.ShuffleArray(ref index_boss_mapEvent);

        int index_boss_temp = -1;

        // Waves of map types 0 to 2 form one shared pool that is cut into segments of three.
        for (int i = 0; i < waveLevel.waves.Length; i++)
        {
            if (waveLevel.waves[i].mapType <= 2)
                waves.Add(waveLevel.waves[i]);
        }

        StaticFuntion.ShuffleList(ref waves);

        // Integer division drops any leftover waves: 10 pooled waves give 3 segments and 1 wave
        // goes unused. Map types cycle through the shuffled index_map, and bosses cycle through
        // index_boss using a counter that the map-3 segments below continue.
        for (int i = 0; i < waves.Count / 3; i++)
        {
            var tempSegment = new SegmentEndless();
            tempSegment.mapType = index_map[i % index_map.Length];
            for (int j = 0; j < 3; j++)
            {
                tempSegment.waves.Add(waves[i * 3 + j]);
            }
            index_boss_temp++;
            tempSegment.bossType = index_boss[index_boss_temp % index_boss.Length];
            listSegmentEndless.Add(tempSegment);
        }

        waves = new List<WaveData>();
        // Map-3 waves are grouped into three-wave segments in the same way and keep that map type.
        mapIndex = 3;
        for (int i = 0; i < waveLevel.waves.Length; i++)
        {
            if (waveLevel.waves[i].mapType == mapIndex)
                waves.Add(waveLevel.waves[i]);
        }
        StaticFuntion.ShuffleList(ref waves);
        for (int i = 0; i < waves.Count / 3; i++)
        {
            var tempSegment = new SegmentEndless();
            tempSegment.mapType = mapIndex;
            for (int j = 0; j < 3; j++)
            {
                tempSegment.waves.Add(waves[i * 3 + j]);
            }
            index_boss_temp++;
            tempSegment.bossType = index_boss[index_boss_temp % index_boss.Length];
            listSegmentEndless.Add(tempSegment);
        }
        waves = new List<WaveData>();
        // Map 4 always adds one single-wave segment with boss 4, so the level data must hold at
        // least one map-4 wave.
        mapIndex = 4;
        for (int i = 0; i < waveLevel.waves.Length; i++)
        {
            if (waveLevel.waves[i].mapType == mapIndex)
                waves.Add(waveLevel.waves[i]);
        }
        StaticFuntion.ShuffleList(ref waves);
        var tempSegment1 = new SegmentEndless();
        tempSegment1.mapType = mapIndex;
        tempSegment1.waves.Add(waves[UnityEngine.Random.Range(0, waves.Count)]);
        tempSegment1.bossType = 4;
        listSegmentEndless.Add(tempSegment1);

        waves = new List<WaveData>();
        int index_boss_map_event_temp = 0;
        // Map types 5 and 6 are optional. Each adds one single-wave segment that takes the next
        // event boss and the fixed map named by its chosen wave.
        mapIndex = 5;
        for (int i = 0; i < waveLevel.waves.Length; i++)
        {
            if (waveLevel.waves[i].mapType == mapIndex)
                waves.Add(waveLevel.waves[i]);
        }
        if (waves.Count > 0)
        {
            StaticFuntion.ShuffleList(ref waves);
            var tempSegment2 = new SegmentEndless();
            tempSegment2.mapType = mapIndex;
            tempSegment2.waves.Add(waves[UnityEngine.Random.Range(0, waves.Count)]);
            tempSegment2.bossType = index_boss_mapEvent[index_boss_map_event_temp % index_boss_mapEvent.Length];
            tempSegment2.idFixedMapEndless = tempSegment2.waves[0].fixedMapEndless;
            listSegmentEndless.Add(tempSegment2);
        }


        waves = new List<WaveData>();
        index_boss_map_event_temp++;
        mapIndex = 6;
        for (int i = 0; i < waveLevel.waves.Length; i++)
        {
            if (waveLevel.waves[i].mapType == mapIndex)
                waves.Add(waveLevel.waves[i]);
        }
        if (waves.Count > 0)
        {
            StaticFuntion.ShuffleList(ref waves);
            var tempSegment2 = new SegmentEndless();
            tempSegment2.mapType = mapIndex;
            tempSegment2.waves.Add(waves[UnityEngine.Random.Range(0, waves.Count)]);
            tempSegment2.bossType = index_boss_mapEvent[index_boss_map_event_temp % index_boss_mapEvent.Length];
            tempSegment2.idFixedMapEndless = tempSegment2.waves[0].fixedMapEndless;
            listSegmentEndless.Add(tempSegment2);
        }

        // Shuffling the finished list mixes the single-wave segments in among the three-wave ones.
        StaticFuntion.ShuffleList(ref listSegmentEndless);

        for (int i = 0; i < listSegmentEndless.Count; i++)
        {
            Debug.Log("bosstype " + listSegmentEndless[i].bossType);

        }
    }
    /// <summary>
    /// Clears the spawned-enemy lists on every orbit of every wave. SpawnEnemyOrbit appends to
    /// these lists, and the same wave data is used again after a reshuffle.
    /// </summary>
    void CleanEnemyInOrbit()
    {
        foreach (var item in waveLevel.waves)
        {
            foreach (var orbit in item.orbits)
            {
                orbit.enemyInOrbit.Clear();
            }

        }
    }

    /// <summary>
    /// Handles an endless boss kill: stops the current coroutines, grants rewards, destroys the
    /// boss and starts the cloud transition whose midpoint calls changeBG.
    /// </summary>
    public void BossEndLessDied()
    {
        StopAllCoroutines();
        Singleton<GameMissions.EndlessMissionsInGame>.instance.SetConquest(GameMissions.MissionTitle.DESTROY_BOSSES, 1);
        EndGameManager.instance.SetDataEndlessMissionDestroyBosses();
        ++countBossDie;
        bonustarAnimator.SetActive(true);

        // Stars equal the number of bosses killed so far, so the first boss gives +1 and the third
        // gives +3; gems are the fixed RewardGemEndless.
        int star = countBossDie;
        int gem = RewardGemEndless;

        bonustarAnimator.transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().SetString(string.Format("+{0}", star), true);
        StaticFuntion.SetStar(star);

        bonustarAnimator.transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().SetString(string.Format("+{0}", gem), true);
        StaticFuntion.SetItemPrefs("gem", gem);

        FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_endless_boss_{0}_done", countBossDie));

        // Moves currentWave past the boss slot; changeBG then resets it to 0 for the next segment.
        currentWave++;
        totalWaveDoneEndless++;
        Destroy(currentBossEndless);
        // Clouds slide from y = 21 down to the centre, covering the screen before the background
        // swap.
        CloudChangeBackground.transform.position = new Vector3(0, 21f, 0);
        CloudChangeBackground.SetActive(true);
        CloudChangeBackground.transform.DOMove(new Vector3(0, 0, 0), durationchangeBackground / 2).SetEase(Ease.Linear).OnComplete(changeBG);
    }
    /// <summary>
    /// Runs while the clouds cover the screen: it hides every background, moves to the next segment
    /// (or reshuffles after the last one), spawns its first wave and then slides the clouds out to
    /// y = -21.
    /// </summary>
    void changeBG()
    {
        for (int i = 0; i < ListBackGround.Count; i++)
        {
            if (ListBackGround[i].activeSelf)
            {
                ListBackGround[i].SetActive(false);
            }
        }
        if (current_segmentEndless + 1 <= listSegmentEndless.Count - 1)
        {
            ListBackGround[listSegmentEndless[current_segmentEndless + 1].mapType].SetActive(true);
            current_segmentEndless++;
            currentWave = 0;
        }
        else//tron bo
        {
            // ShuffleAllWaves resets current_segmentEndless and currentWave to 0 and raises the
            // difficulty, so the run starts over harder.
            ShuffleAllWaves();
            ListBackGround[listSegmentEndless[0].mapType].SetActive(true);
        }

        SpawnWave(currentWave);
        ActiveFixedMap();
        // Kills the finished inward tween before starting the outward one.
        CloudChangeBackground.transform.DOKill();
        CloudChangeBackground.transform.DOMove(new Vector3(0, -21f, 0), durationchangeBackground / 2).SetEase(Ease.Linear).OnComplete(DisableCloudChangeMap);
    }

    void DisableCloudChangeMap()
    {
        CloudChangeBackground.SetActive(false);
        CloudChangeBackground.transform.DOKill();
    }
    /// <summary>
    /// One endless stretch: its waves, the background index, the boss prefab index and an optional
    /// fixed map (-1 when there is none).
    /// </summary>
    public class SegmentEndless
    {
        public int mapType;
        public int bossType;
        public List<WaveData> waves = new List<WaveData>();
        public int idFixedMapEndless = -1;
    }
    public GameObject Bg_BlackHole;
    public GameObject Bg_Main;
    /// <summary>
    /// Set music background depend on level
    /// </summary>
    void SetBgMusic()
    {
        // Picks a track from Selected_Level ranges. Endless mode is only checked when no level
        // range matched; it draws one of six cases, and two of those give the 1-5 track.
        if (StaticVariable.Selected_Level > 0 && StaticVariable.Selected_Level <= 5)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel1_5);
        }
        else if (StaticVariable.Selected_Level > 5 && StaticVariable.Selected_Level <= 10)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel6_10);
        }
        else if (StaticVariable.Selected_Level > 10 && StaticVariable.Selected_Level <= 15)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel11_15);
        }
        else if (StaticVariable.Selected_Level > 15 && StaticVariable.Selected_Level <= 20)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel16_20);
        }
        else if (StaticVariable.Selected_Level > 20 && StaticVariable.Selected_Level <= 28)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel21_28);
        }
        else if (StaticVariable.Selected_Level > 38 && StaticVariable.Selected_Level <= 52)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            AudioManager.instance.PlaySound(AudioConfig.bglevel6_10);
        }
        else if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            AudioManager.instance.StopSound(AudioConfig.bgHome);
            switch (Random.Range(0, 6))
            {
                case 0:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel1_5);
                    break;
                case 1:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel6_10);
                    break;
                case 2:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel1_5);
                    break;
                case 3:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel11_15);
                    break;
                case 4:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel16_20);
                    break;
                case 5:
                    AudioManager.instance.PlaySound(AudioConfig.bglevel21_28);
                    break;
            }
        }

    }
    /// <summary>
    /// Counts this play toward daily quests and achievements, with extra counts for hard (1) or
    /// crazy (2) difficulty and for double coin and booster use; Trial and Onboarding are not
    /// counted.
    /// </summary>
    void SetQuest()
    {
        if (StaticVariable.playmode == PlayMode.TRIAL || StaticVariable.playmode == PlayMode.ONBOARDING)
            return;
        DailyQuestInGame.instance.SetConquest(DailyQuestKey.TotalPlayed3Times, 1);
        DailyQuestInGame.instance.SetConquest(DailyQuestKey.TotalPlayed5Times, 1);
        AchievementInGame.instance.SetConquest(AchievementKey.TotalPlayedTimes, 1);
        switch (StaticVariable.Choose_difficultly)
        {
            case 1:
                DailyQuestInGame.instance.SetConquest(DailyQuestKey.PlayHardMode, 1);
                break;
            case 2:
                DailyQuestInGame.instance.SetConquest(DailyQuestKey.PlayCrazyMode, 1);
                break;
        }
        if (StaticVariable.bUsedDoubleCoin)
        {
            DailyQuestInGame.instance.SetConquest(DailyQuestKey.UseX2Gold, 1);
        }
        if (StaticVariable.bUsedBooster)
        {
            DailyQuestInGame.instance.SetConquest(DailyQuestKey.Use3Booster, 1);
            DailyQuestInGame.instance.SetConquest(DailyQuestKey.Use5Booster, 1);
        }

    }
    /// <summary>
    /// Picks the level text asset, parses it into waveLevel and precomputes enemy totals for each
    /// wave and for the whole level.
    /// </summary>
    void LoadDataLevelInGame()
    {
        TextAsset levelXML = null;
        // Level 5 on normal difficulty has its own asset; the mode checks below replace this
        // choice, with the last matching one taking effect.
        if (StaticVariable.Choose_difficultly == 0 && StaticVariable.Selected_Level == 5)
            levelXML = (TextAsset)Resources.Load(string.Format("AllLevel/Level{0}_normal", StaticVariable.Selected_Level), typeof(TextAsset));
        else
            levelXML = (TextAsset)Resources.Load(string.Format("AllLevel/Level{0}", StaticVariable.Selected_Level), typeof(TextAsset));
        if (StaticVariable.playmode == PlayMode.TRIAL)
            levelXML = (TextAsset)Resources.Load("AllLevel/Leveltrial1", typeof(TextAsset));
        
        if (StaticVariable.playmode == PlayMode.ENDLESS)
            levelXML = (TextAsset)Resources.Load("AllLevel/LevelEndless", typeof(TextAsset));
        if (StaticVariable.playmode == PlayMode.ONBOARDING)
            levelXML = (TextAsset)Resources.Load("AllLevel/level_onboarding", typeof(TextAsset));
        if (StaticVariable.playmode == PlayMode.PVP_MODE) levelXML = (TextAsset)Resources.Load(string.Format("AllLevel/Level{0}", StaticVariable.LVL_PVP), typeof(TextAsset));
        if (StaticVariable.playmode == PlayMode.ARENA)
            levelXML = (TextAsset)Resources.Load(string.Format("ArenaLevels/Arena{0}_Level{1}", VELDANIAPlayer.PlayerData.Battle.arena_index, VELDANIAPlayer.PlayerData.Battle.level), typeof(TextAsset));
        Debug.Log(levelXML.text);
        waveLevel = XMLManager.GetInstance().LoadDataLevelInGame(levelXML.text);
        GameConfig.IncreaseHealthHard = waveLevel.increaseHealthHardMode;
        GameConfig.IncreaseHealthCrazy = waveLevel.increaseHealthCrazyMode;


        int totalEnemyTemp = 0;
        
        // Example: an orbit with ids {1, -1, 10, 3} gives a wave count of 4 - 1 = 3 (the negative
        // delay entry is dropped). Id 10 is in the excluded set, so the level total gains only 3 -
        // 1 = 2.
        foreach (var wave in waveLevel.waves)
        {
            totalEnemyTemp = 0;
            foreach (var orbit in wave.orbits)
            {
                // Binds the data to the scene Orbit component that spawned objects will follow.
                orbit.orbit = ListWaveOrbit[wave.id].orbit[orbit.id].GetComponent<Orbit>();
                if (orbit.enemys != null)
                {
                    totalEnemyTemp += orbit.enemys.Length;
                    foreach (var enemy in orbit.enemys)
                    {
                        if (enemy.id < 0)
                        {
                            totalEnemyTemp -= 1;
                        }
                        // These ids are taken off totalEnemyInGame but stay in totalEnemyTemp, so
                        // they still count toward the wave's active total.
                        if ((enemy.id >= 9 && enemy.id <= 14) || enemy.id == 19 || enemy.id == 23 || enemy.id == 37 || enemy.id == 500|| enemy.id == 40 || enemy.id == 46 || enemy.id == 47 || enemy.id == 48 || enemy.id == 49)//if it's box or life bar or blackhole or star or scrap boos or pivo boss -shield shuttle or diamond thi ko tinh vao totalenemy
                        {
                            totalEnemyInGame--;
                        }
                    }
                }
            }
            wave.totalEnemyInwave = totalEnemyTemp;
            this.totalEnemyInGame += totalEnemyTemp;
        }

    }
    /// <summary>
    /// Called once per enemy removal. When the wave's active count reaches zero it advances
    /// currentWave, by two if the wave was flagged as a black-hole skip, and spawns the next wave.
    /// </summary>
    public void CheckTotalEnemyInWave()
    {
        totalEnemyActive--;
        if (totalEnemyActive == 0)
        {
            currentWave++;
            if(SkipWaveInBlackHole)
            {
                currentWave ++;
            }
            if (StaticVariable.playmode == PlayMode.ENDLESS)
            {
                totalWaveDoneEndless++;
                if (SkipWaveInBlackHole)
                {
                    totalWaveDoneEndless++;
                }
            }
            // Clears the skip flag so it affects only one transition. A support ship whose scale
            // is not one is destroyed.
            if(SkipWaveInBlackHole)
            {
                SkipWaveInBlackHole = false;
                if (SupportShip.instance != null && SupportShip.instance.gameObject.activeSelf)
                {
                    if (SupportShip.instance.transform.localScale != Vector3.one)
                        Destroy(SupportShip.instance.gameObject);
                }
            }
            SpawnWave(currentWave);
        }
        Debug.Log("totalenemyof wave " + totalEnemyActive);
    }
    /// <summary>
    /// Set by CheckWaveBlackHole when a wave holds a black hole (id 500) while Bg_BlackHole is
    /// inactive; it makes the next wave advance skip one extra wave.
    /// </summary>
    [HideInInspector]
    public bool SkipWaveInBlackHole = false;
    /// <summary>
    /// The most recently spawned id-46 enemy; orbits with a positive idChild parent their enemies
    /// to it.
    /// </summary>
    private GameObject gobj_ContaintEnemy;
    /// <summary>
    /// Index into listSegmentEndless of the endless segment being played.
    /// </summary>
    private int current_segmentEndless;

    /// <summary>
    /// Indexed by a segment's idFixedMapEndless.
    /// </summary>
    public GameObject[] fixedMapsEndless;
    /// <summary>
    /// Spawn enemy from current wave
    /// </summary>
    public void SpawnWave(int current_wave)
    {
        // In endless mode, an index equal to the segment's wave count means its waves are done: a
        // boss is spawned instead, so a three-wave segment reaches its boss on the fourth call.
        if (StaticVariable.playmode == PlayMode.ENDLESS)
        {
            StopAllCoroutines();

            if (current_wave == listSegmentEndless[current_segmentEndless].waves.Count)
            {
                //spawn boss
                currentBossEndless = Instantiate(GeneralData.instance.BossPrefabs[listSegmentEndless[current_segmentEndless].bossType], Vector3.zero, Quaternion.identity);
                currentBossEndless.transform.GetChild(0).gameObject.SetActive(true);
                FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_endless_boss_{0}", countBossDie + 1));
            }
            else
            {
                //spawn rescue box
                StartCoroutine(CoroutineSpawnRescueBox(listSegmentEndless[current_segmentEndless].waves[current_wave].timeSpawnBox));
                totalEnemyActive = listSegmentEndless[current_segmentEndless].waves[current_wave].totalEnemyInwave;

                for (int i = 0; i < listSegmentEndless[current_segmentEndless].waves[current_wave].orbits.Length; i++)
                {
                    StartCoroutine(SpawnEnemyOrbit(listSegmentEndless[current_segmentEndless].waves[current_wave].orbits[i]));
                }
            }
            // Endless mode returns here, so CheckWaveBlackHole runs only for non-endless waves.
            return;
        }
        // This end test uses the currentWave field, not the parameter; past the last wave it shows
        // the scene boss, spawns the arena boss, or finishes the level.
        if (currentWave > waveLevel.waves.Length - 1)
        {
            if (BOSSGameobject != null)
            {
                BOSSGameobject.SetActive(true);

                string difficultly = string.Empty;
                switch (StaticVariable.Choose_difficultly)
                {
                    case 0:
                        difficultly = "normal";
                        break;
                    case 1:
                        difficultly = "hard";
                        break;
                    case 2:
                        difficultly = "crazy";
                        break;
                }
                FireBaseLogEvent.LogEventNoParameter(string.Format("action_play_boss_level_{0}_{1}", StaticVariable.Selected_Level, difficultly));
                return;
            }
            else if (StaticVariable.playmode == PlayMode.ARENA && VELDANIAPlayer.PlayerData.Battle.arenaBossID >= 0)
            {
                // The prefab index comes from the gladiator data: the boss ID at arenaBossID in
                // the current arena's bossIDs list.
                GameObject boss_temp = Instantiate(RealTimePVPManager.instance.bossArenaPrefabs[DataXMl.GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].bossIDs[VELDANIAPlayer.PlayerData.Battle.arenaBossID]]);
                boss_temp.transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
            DoneLevel();
            return;
        }

        // Stops the previous wave's spawners before starting this wave's rescue box and per-orbit
        // spawn coroutines.
        StopAllCoroutines();
        totalEnemyActive = waveLevel.waves[current_wave].totalEnemyInwave;

        //spawn rescue box
        StartCoroutine(CoroutineSpawnRescueBox(waveLevel.waves[current_wave].timeSpawnBox));

        for (int i = 0; i < waveLevel.waves[current_wave].orbits.Length; i++)
        {
            StartCoroutine(SpawnEnemyOrbit(waveLevel.waves[current_wave].orbits[i]));
        }
        CheckWaveBlackHole();
    }
    /// <summary>
    /// Scans the current wave for id 500. The break leaves only the inner loop, and the flag is set
    /// only while the black-hole background is hidden.
    /// </summary>
    void CheckWaveBlackHole()
    {
        for (int i = 0; i < waveLevel.waves[currentWave].orbits.Length; i++)
        {
            if (waveLevel.waves[currentWave].orbits[i].enemys == null)
                continue;
            for (int j = 0; j < waveLevel.waves[currentWave].orbits[i].enemys.Length; j++)
            {
                EnemyData _enemyData = waveLevel.waves[currentWave].orbits[i].enemys[j];
                if (_enemyData.id == 500)
                {
                    if (Bg_BlackHole.activeSelf)
                    {
                        break;
                    }
                    else
                    {
                        SkipWaveInBlackHole = true;
                    }
                }

            }
        }
    }
    /// <summary>
    /// Spawn Boss done !!!
    /// </summary>
    public void DoneLevel()
    {
        if (BOSSGameobject != null)
        {
            DailyQuestInGame.instance.SetConquest(DailyQuestKey.Destroy1Bosses, 1);
            DailyQuestInGame.instance.SetConquest(DailyQuestKey.Destroy2Bosses, 1);
            AchievementInGame.instance.SetConquest(AchievementKey.DestroyBosses, 1);
        }
        EndGameManager.instance.StopSlowMotion();
        StartCoroutine(DelayDoneLevel());
    }
    IEnumerator DelayDoneLevel()
    {
        yield return new WaitForSeconds(2f);
        PassLevel = true;
        EndGameManager.instance.ShowVictory();
    }
    /// <summary>
    /// Spawn the enemy on the orbit
    /// </summary>
    /// <param name="_orbitdata"> orbitdata get from all data from xml file</param>
    IEnumerator SpawnEnemyOrbit(OrbitData _orbitdata)
    {
        GameObject enemy_temp = null;
        Enemy _enemyClass = null;
        yield return new WaitForSeconds(_orbitdata.timeStart);
        if (_orbitdata.enemys != null)
            for (int i = 0; i < _orbitdata.enemys.Length; i++)
            {
                //if this is a delay pivot
                if (_orbitdata.enemys[i].id < 0)
                {
                    // A negative id is a delay entry: a placeholder GameObject takes its place in
                    // enemyInOrbit and the coroutine waits without spawning anything.
                    _orbitdata.enemyInOrbit.Add(new GameObject());
                    yield return new WaitForSeconds(_orbitdata.timeDelay);
                }
                else if (_orbitdata.enemys[i].id == 500)
                {
                    // The black hole comes from its own prefab. It gets no item, no laser and no
                    // enemyInOrbit entry, and the next entry follows without a wait.
                    enemy_temp = SimplePool.Spawn(GeneralData.instance.BlackHolePrefabs, _orbitdata.orbit.MainOrbit.wps[0], Quaternion.Euler(0, 0, 0));
                    _enemyClass = enemy_temp.GetComponent<Enemy>();
                    _enemyClass._Orbit = _orbitdata.orbit;
                    _enemyClass.StartMoving();
                }
                else
                {
                    enemy_temp = SimplePool.Spawn(GeneralData.instance.ListEnemyPrefabs[_orbitdata.enemys[i].id], _orbitdata.orbit.MainOrbit.wps[0], Quaternion.Euler(0, 0, 0));
                    _enemyClass = enemy_temp.GetComponent<Enemy>();
                    if (_orbitdata.enemys[i].startAngle != 0)
                        enemy_temp.transform.rotation = Quaternion.Euler(0, 0, _orbitdata.enemys[i].startAngle);
                    _enemyClass._Orbit = _orbitdata.orbit;

                    SetItemToEnemy(_enemyClass, _orbitdata.enemys[i].difficultlySpawn, _orbitdata.enemys[i].typeItemSpawn, _orbitdata.enemys[i].duration);
                    SetLaserConnectEnemy(_orbitdata, i, enemy_temp);
                    _enemyClass._levelmanager = this;
                    // A scrap boss becomes the container that later child orbits attach to, so it
                    // must spawn before any orbit with a positive idChild.
                    if (_orbitdata.enemys[i].id == 46)//BOOS-scrap
                    {
                        gobj_ContaintEnemy = enemy_temp;
                    }
                    if (_orbitdata.idChild <= 0)
                    {
                        // A negative speedParentMove moves the enemy along the orbit on its own.
                        // Otherwise it is parented to an empty object that moves toward y = -25 at
                        // that speed, and the enemy follows the orbit in local space.
                        if (_orbitdata.enemys[i].speedParentMove < 0)//normal spawn enemy
                        {
                            _enemyClass.StartMoving();
                        }
                        else//moving together as a foromation
                        {
                            Transform temp_org = (Instantiate(GeneralData.instance.EmptyPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
                            enemy_temp.transform.parent = temp_org;
                            temp_org.DOMove(new Vector3(0, -25, 0), _orbitdata.enemys[i].speedParentMove).SetEase(Ease.Linear).SetSpeedBased().SetLoops(1);
                            _enemyClass.StartLocalMoving();
                        }
                    }
                    else
                    {
                        // A child enemy does not start moving itself; it is parented to
                        // gobj_ContaintEnemy and moves with it.
                        _enemyClass.idChild = _orbitdata.idChild;
                        enemy_temp.transform.parent = gobj_ContaintEnemy.transform;
                    }
                    _orbitdata.enemyInOrbit.Add(enemy_temp);
                    yield return new WaitForSeconds(_orbitdata.timeDelay);
                }
            }

        //--------spawn environment-----
        GameObject environment_temp = null;
        MoveToOrbit _movetoOrbitClass = null;
        if (_orbitdata.environments != null)
            for (int i = 0; i < _orbitdata.environments.Length; i++)
            {
                environment_temp = SimplePool.Spawn(GeneralData.instance.ListEnvironmentPrefabs[_orbitdata.environments[i].id], _orbitdata.orbit.MainOrbit.wps[0], Quaternion.Euler(0, 0, 0));
                environment_temp.transform.localScale = new Vector3(_orbitdata.environments[i].startScaleX, _orbitdata.environments[i].startScaleY, 1);
                environment_temp.transform.rotation = Quaternion.Euler(0, 0, _orbitdata.environments[i].startAngle);
                _movetoOrbitClass = environment_temp.GetComponent<MoveToOrbit>();
                _movetoOrbitClass._Orbit = _orbitdata.orbit;
                // Environments use a parent mover only when speedParentMove is positive, moving
                // toward y = -15.
                if (_orbitdata.environments[i].speedParentMove > 0)
                {
                    Transform temp_org = (Instantiate(GeneralData.instance.EmptyPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
                    environment_temp.transform.parent = temp_org;
                    temp_org.DOMove(new Vector3(0, -15, 0), _orbitdata.environments[i].speedParentMove).SetEase(Ease.Linear).SetSpeedBased();
                    _movetoOrbitClass.StartLocalMoving();
                }
                else
                {
                    _movetoOrbitClass.StartMoving();
                }
                yield return new WaitForSeconds(_orbitdata.timeDelay);
            }

        yield return null;
    }

    /// <summary>
    /// Spawns pooled gold of the given type at spawnPos. The loop bound is a fresh
    /// Random.Range(minGold, maxGold) draw, with exclusive max, each time the condition is checked.
    /// </summary>
    public void SpawnGold(Vector3 spawnPos, int goldType, int minGold, int maxGold)
    {
        for (int i = 0; i < Random.Range(minGold, maxGold); i++)
        {
            SimplePool.Spawn(GeneralData.instance.GoldPrefabs[goldType], spawnPos, Quaternion.Euler(0, 0, 0));
        }
    }

    /// <summary>
    /// difficultlySpawn is a comma list of difficulty numbers. For example, "1,2" gives the item
    /// only on hard or crazy, and an empty value or no match sets SpawnItemType to 0. Each entry
    /// must parse as an int.
    /// </summary>
    void SetItemToEnemy(Enemy _enemyclass, string difficultlySpawn, int itemType, float _duration)
    {
        _enemyclass.Duration = _duration;
        if (string.IsNullOrEmpty(difficultlySpawn))
        {
            _enemyclass.SpawnItemType = 0;
            return;
        }
        string[] difficult = difficultlySpawn.Split(',');
        for (int i = 0; i < difficult.Length; i++)
        {
            if (int.Parse(difficult[i]) == StaticVariable.Choose_difficultly)
            {
                _enemyclass.SpawnItemType = itemType;
                return;
            }
        }
        _enemyclass.SpawnItemType = 0;
    }
    /// <summary>
    /// An orbitConnect of -1 or below means no laser. Otherwise a pooled laser spawned off-screen
    /// at y = 50 links this enemy to the entry id_InOrbitConnect on the orbit orbitConnect, looked
    /// up in the wave at currentWave.
    /// </summary>
    void SetLaserConnectEnemy(OrbitData _orbitdata, int index, GameObject enemySpawn)
    {
        if (_orbitdata.enemys[index].orbitConnect > -1)
        {
            LaserConnect laserConnect = SimplePool.Spawn(GeneralData.instance.LaserConnectPrefab, new Vector3(0, 50, 0), Quaternion.identity).GetComponent<LaserConnect>();
            laserConnect.StartGameObject = enemySpawn;
            laserConnect.OrbitConnect = _orbitdata.enemys[index].orbitConnect;
            laserConnect.IndexInOrbit = _orbitdata.enemys[index].id_InOrbitConnect;
            if (StaticVariable.playmode == PlayMode.ENDLESS)
                laserConnect.StartCoroutineSetPos(listSegmentEndless[current_segmentEndless].waves[currentWave]);
            else
                laserConnect.StartCoroutineSetPos(waveLevel.waves[currentWave]);
        }
    }

    /// <summary>
    /// spawn rescue box random time on each wave
    /// </summary>
    /// <param name="timeSpawnBox">this is get from xml file</param>
    /// <returns></returns>
    IEnumerator CoroutineSpawnRescueBox(string timeSpawnBox)
    {
        if (string.IsNullOrEmpty(timeSpawnBox))
            yield break;
        string[] stringTimeSpawn = timeSpawnBox.Split(',');
        float timeDelay = 0;
        for (int i = 0; i < stringTimeSpawn.Length; i++)
        {
            timeDelay = float.Parse(stringTimeSpawn[i]);
            if (i > 0)
                timeDelay -= float.Parse(stringTimeSpawn[i - 1]);
            yield return new WaitForSeconds(timeDelay);
            GeneralData.instance.SpawnRescueBox();
        }
    }

    /// <summary>
    /// Stops spawn and delay coroutines so none of them run on a disabled manager.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
