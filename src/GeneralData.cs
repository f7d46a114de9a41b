/*
 * Holds scene-wide gameplay data and spawn helpers, reached through the static instance. Awake
 * sets that instance and computes the camera's half extents. It then loads the base enemy health
 * for the current play mode from an XML resource, builds the lists of unlocked ship items from
 * player prefs and starts the elapsed-time counter. In PvP or Arena it also hides the timer and
 * instantiates the mode prefab. Spawn methods draw pooled objects from prefab lists by fixed
 * index, and static fields such as the screen range and bullet damages are shared with other game
 * code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class GeneralData : MonoBehaviour
{
    public static GeneralData instance;

    public GameObject EmptyPrefab;
    
    public GameObject BlackHolePrefabs;

    public GameObject PVPPrefab;

    public GameObject ARENAPrefab;

    public GameObject LaserConnectPrefab;

    /// <summary>
    /// Set by GetBaseHealth during Awake from the play mode and the selected level.
    /// </summary>
    public static int BaseHealthEnemy;

    /// <summary>
    /// The current main ship's base damage, as its weapon computes it.
    /// </summary>
    public static int BaseDamageGeneral
    {
        get { return VELDANIA.Ship.MainShip.BaseMainShip.instance != null ? VELDANIA.Ship.MainShip.BaseMainShip.instance.baseDamageShip : 0; }
    }

    /// <summary>
    /// Per-bullet damage of the older main-ship weapons: set by each weapon, read by its bullets.
    /// </summary>
    public static int BaseBulletDamageMainShip1, BaseBulletDamageMainShip2, BaseBulletDamageMainShip3, BaseBulletDamageMainShip5;

    //Screen range
    public static float ScreenRangeX;
    public static float ScreenRangeY;


    //text showtimecount
    public Text txt_timecount;
    /// <summary>
    /// Seconds shown by the timer, advanced once per second by SetTimeCount.
    /// </summary>
    private int current_time = 0;

    //list gameobject
    public List<GameObject> ListEnemyPrefabs = new List<GameObject>();
    public List<GameObject> BossPrefabs;
    public List<GameObject> ListEnvironmentPrefabs = new List<GameObject>();
    public List<GameObject> ListItemPrefabs = new List<GameObject>();
    /// <summary>
    /// Item ids by ship slot. Awake adds the id at slot i when the matching prefs status i is
    /// nonzero.
    /// </summary>
    private int[] idItemMainship = { 0, 1, 2, 3, 4 };
    private int[] idItemTinyship = { 5, 6, 7, 13 };
    public GameObject RescueBoxPrefab;
    public GameObject SupportShipPrefab;
    public List<GameObject> GoldPrefabs = new List<GameObject>();
    public List<GameObject> GemPrefabs = new List<GameObject>();
    public List<GameObject> ListWarningPrefabs = new List<GameObject>();
    public GameObject ParentBulletPrefab;

    [HideInInspector]
    public List<int> MainShipPossible = new List<int>();
    [HideInInspector]
    public List<int> TinyShipPossible = new List<int>();
    public GameObject EffectAddGoldPrefab;

    public List<GameObject> ExplosionPrefabs = new List<GameObject>();


    /// <summary>
    /// orthographicSize is half the view height and aspect is width over height, so ScreenRangeX is
    /// half the width. For example, size 5 at aspect 0.5625 gives 2.8125.
    /// </summary>
    void GetScreenRange()
    {
        ScreenRangeY = Camera.main.orthographicSize;
        ScreenRangeX = ScreenRangeY * Camera.main.aspect;
    }
    void Awake()
    {
        instance = this;

        // The screen range is computed first because spawn helpers such as SpawnRescueBox read it.
        GetScreenRange();
        GetBaseHealth();
        // For example, a nonzero StatusUpgradeMainShip2 adds item id 2, and a nonzero
        // StatusUpgradeTiniShip3 adds tiny ship item id 13.
        for (int i = 0; i < idItemMainship.Length; i++)
        {
            if (PlayerPrefs.GetInt("StatusUpgradeMainShip" + i) != 0)
            {
                this.MainShipPossible.Add(idItemMainship[i]);
            }
        }
        for (int i = 0; i < idItemTinyship.Length; i++)
        {
            if (PlayerPrefs.GetInt("StatusUpgradeTiniShip" + i) != 0)
            {
                this.TinyShipPossible.Add(idItemTinyship[i]);
            }
        }
        StartCoroutine(SetTimeCount());

        // Only the timer's parent is hidden; the counting coroutine keeps running.
        if (StaticVariable.playmode == PlayMode.PVP_MODE)
        {
            txt_timecount.transform.parent.gameObject.SetActive(false);
            Instantiate(PVPPrefab, Vector3.zero, Quaternion.identity);
        }
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            txt_timecount.transform.parent.gameObject.SetActive(false);
            Instantiate(ARENAPrefab, Vector3.zero, Quaternion.identity);
        }
    }
    /// <summary>
    /// Reads the text of the first child of a level node. The node index is the level minus one, so
    /// level 1 reads the first node. Trial and Arena ignore the file and use fixed values.
    /// </summary>
    private void GetBaseHealth()
    {
        TextAsset _xmlFile = (TextAsset)Resources.Load("Enemy/HealthEnemy", typeof(TextAsset));
        XmlDocument _document = new XmlDocument();
        // With no resolver set, the document loads without fetching external resources.
        _document.XmlResolver = null;
        _document.LoadXml(_xmlFile.text);

        if (StaticVariable.playmode == PlayMode.TRIAL)
        {
            BaseHealthEnemy = 150;
        }
        else if (StaticVariable.playmode == PlayMode.ONBOARDING)
        {
            BaseHealthEnemy = int.Parse(_document.DocumentElement.ChildNodes.Item(0).ChildNodes.Item(0).InnerText);
        }
        else if (StaticVariable.playmode == PlayMode.PVP_MODE)
        {
            BaseHealthEnemy = int.Parse(_document.DocumentElement.ChildNodes.Item(StaticVariable.LVL_PVP - 1).ChildNodes.Item(0).InnerText);
        }
        else if (StaticVariable.playmode == PlayMode.ARENA)
        {
            BaseHealthEnemy = 8500;
        }
        else
        {
            BaseHealthEnemy = int.Parse(_document.DocumentElement.ChildNodes.Item(StaticVariable.Selected_Level - 1).ChildNodes.Item(0).InnerText);
        }
        
    }

    /// <summary>
    /// Each name maps to a fixed ExplosionPrefabs index from 0 to 5; an unknown name spawns
    /// nothing.
    /// </summary>
    public void SpawnExplosion(string explosionType, Vector3 pos_spawn)
    {
        if (explosionType == "Explosion_Spark")
        {
            SimplePool.Spawn(ExplosionPrefabs[0],pos_spawn,Quaternion.identity);
        }
        if (explosionType == "Explosion_Small")
        {
            SimplePool.Spawn(ExplosionPrefabs[1], pos_spawn, Quaternion.identity);
        }
        if (explosionType == "Explosion_Medium")
        {
            SimplePool.Spawn(ExplosionPrefabs[2], pos_spawn, Quaternion.identity);
        }
        if (explosionType == "Explosion_Big")
        {
            SimplePool.Spawn(ExplosionPrefabs[3], pos_spawn, Quaternion.identity);
        }
        if (explosionType == "Explosion_Player")
        {
            SimplePool.Spawn(ExplosionPrefabs[4], pos_spawn, Quaternion.identity);
        }
        if (explosionType == "Explosion_GunBoss")
        {
            SimplePool.Spawn(ExplosionPrefabs[5], pos_spawn, Quaternion.identity);
        }
    }

    /// <summary>
    /// Shows the time before incrementing, so the display starts at 00:00:00, and after 75 seconds
    /// it shows 00:01:15.
    /// </summary>
    IEnumerator SetTimeCount()
    {
        while (true)
        {
            TimeSpan timeElapsed = TimeSpan.FromSeconds(current_time);
            txt_timecount.SetString(timeElapsed.ToString());
            current_time++;
            yield return new WaitForSeconds(1f);
        }

    }

    public void SpawnGolds(Vector3 spawnPos,int goldType,int minGold, int maxGold)
    {

        // Random.Range on ints excludes maxGold and is drawn again at each loop check.
        for(int i = 0; i < UnityEngine.Random.Range(minGold, maxGold); i++)
        {
            SimplePool.Spawn(GoldPrefabs[goldType], spawnPos, Quaternion.Euler(0,0,0));
        }

    }
    /// <summary>
    /// Range(1, 2) always returns 1, so this spawns exactly one gold of type 0.
    /// </summary>
    public void SpawnGolds(Vector3 spawnPos)
    {
        SpawnGolds(spawnPos, 0, 1, 2);
    }

    public void SpawnGems(Vector3 spawnPos, int gemType, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            SimplePool.Spawn(GemPrefabs[gemType], spawnPos, Quaternion.Euler(0, 0, 0));
        }
    }

    /// <summary>
    /// Maps item types to the fixed ListItemPrefabs indexes 8 to 11; other types spawn nothing.
    /// </summary>
    public void SpawnItems(Vector3 pos, ItemManager.ItemType type)
    {
        switch (type)
        {
            case ItemManager.ItemType.health:
                SimplePool.Spawn(ListItemPrefabs[10], pos, Quaternion.identity);
                break;
            case ItemManager.ItemType.shield:
                SimplePool.Spawn(ListItemPrefabs[11], pos, Quaternion.identity);
                break;
            case ItemManager.ItemType.upgrade:
                SimplePool.Spawn(ListItemPrefabs[9], pos, Quaternion.identity);
                break;
            case ItemManager.ItemType.superpower:
                SimplePool.Spawn(ListItemPrefabs[8], pos, Quaternion.identity);
                break;
            default:
                break;
            
        }
    }

    public void SpawnRescueBox()
    {
        // Half of the boxes enter from above the top edge at a random x. The rest enter just
        // outside the left or right edge, chosen evenly, within one unit below the top.
        int PercentSpawnTop = 50;
        if(UnityEngine.Random.Range(0, 100) < PercentSpawnTop)
        {
            SimplePool.Spawn(RescueBoxPrefab, new Vector3(UnityEngine.Random.Range(-ScreenRangeX, ScreenRangeX), ScreenRangeY + 0.5f, 0), Quaternion.identity);
        }
        else
        {
            if(UnityEngine.Random.Range(0, 2) == 0)
            {
                SimplePool.Spawn(RescueBoxPrefab, new Vector3(-ScreenRangeX - 0.5f, UnityEngine.Random.Range(ScreenRangeY -1, ScreenRangeY), 0), Quaternion.identity);
            }
            else
            {
                SimplePool.Spawn(RescueBoxPrefab, new Vector3(ScreenRangeX + 0.5f, UnityEngine.Random.Range(ScreenRangeY - 1, ScreenRangeY), 0), Quaternion.identity);
            }
        }
        
    }

    public void SpawnEffectAddGold(Vector3 pos, int total)
    {
        // The count label sits three levels down under the first child, and the same total is
        // credited through EndGameManager.
        GameObject effectAddGold = SimplePool.Spawn(EffectAddGoldPrefab, pos, Quaternion.identity);
        effectAddGold.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().SetString(total.ToString());
        EndGameManager.instance.AddCoin(total);
    }
}
