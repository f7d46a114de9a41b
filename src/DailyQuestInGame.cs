/*
 * Tracks daily quest progress stored as XML in PlayerPrefs. When none is stored yet, it is seeded
 * from a bundled text asset. A singleton loads the collection on Awake, and SetConquest maps a
 * quest key to its array index, adds progress and saves. The key table, entry type and collection
 * type define that mapping and the XML layout.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestInGame : MonoBehaviour
{

    public static DailyQuestInGame instance = null;
    public DailyQuestCollection container;
    [SerializeField]
    private TextAsset m_textAsset;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // In onboarding mode the load is skipped and `container` stays unassigned, so SetConquest
        // must not be called in that mode.
        if (StaticVariable.playmode == PlayMode.ONBOARDING)
        {
            return;
        }
        container = DailyQuestCollection.Load(m_textAsset);
    }

    /// <summary>
    /// An unrecognized key gives -1 from String2Id, which makes the array access throw. Every call
    /// saves the whole collection immediately.
    /// </summary>
    public void SetConquest(string sConquest, int value = 1)
    {
        int id = DailyQuestKey.String2Id(sConquest);
        container.Conquests[id].progress += value;
        this.container.Save();
    }
}

public class DailyQuestKey
{
    public static readonly string Destroy1000Enemies = "Destroy1000Enemies";
    public static readonly string Destroy3000Enemies = "Destroy3000Enemies";
    public static readonly string Destroy1Bosses = "Destroy1Bosses";
    public static readonly string Destroy2Bosses = "Destroy2Bosses";
    public static readonly string Win5Game = "Win5Game";
    public static readonly string Use3Booster = "Use3Booster";
    public static readonly string Use5Booster = "Use5Booster";
    public static readonly string UpgradeMainShip3 = "UpgradeMainShip3";
    public static readonly string UpgradeMainShip5 = "UpgradeMainShip5";
    public static readonly string UpgradeTinyShip3 = "UpgradeTinyShip3";
    public static readonly string UpgradeTinyShip5 = "UpgradeTinyShip5";
    public static readonly string TotalPlayed3Times = "TotalPlayed3Times";
    public static readonly string TotalPlayed5Times = "TotalPlayed5Times";
    public static readonly string WatchVideo = "WatchVideo";
    public static readonly string ShareFacebook1Times = "ShareFacebook1Times";
    public static readonly string ShareFacebook5Times = "ShareFacebook5Times";
    public static readonly string PlayHardMode = "PlayHardMode";
    public static readonly string PlayCrazyMode = "PlayCrazyMode";
    public static readonly string SpinLuckyWheel = "SpinLuckyWheel";
    public static readonly string UseX2Gold = "UseX2Gold";
    public static readonly string UseBomb = "UseBomb";
    public static readonly string WinHardMode = "WinHardMode";
    public static readonly string WinCrazyMode = "WinCrazyMode";

    /// <summary>
    /// Returns the position of the key in the Conquests array, so the order of these checks must
    /// match the entry order in the XML. CompareTo uses culture-sensitive comparison. A null `str`
    /// throws rather than returning -1.
    /// </summary>
    public static int String2Id(string str)
    {
        if (str.CompareTo(Destroy1000Enemies) == 0) return 0;
        if (str.CompareTo(Destroy3000Enemies) == 0) return 1;
        if (str.CompareTo(Destroy1Bosses) == 0) return 2;
        if (str.CompareTo(Destroy2Bosses) == 0) return 3;
        if (str.CompareTo(Win5Game) == 0) return 4;
        if (str.CompareTo(Use3Booster) == 0) return 5;
        if (str.CompareTo(Use5Booster) == 0) return 6;
        if (str.CompareTo(UpgradeMainShip3) == 0) return 7;
        if (str.CompareTo(UpgradeMainShip5) == 0) return 8;
        if (str.CompareTo(UpgradeTinyShip3) == 0) return 9;
        if (str.CompareTo(UpgradeTinyShip5) == 0) return 10;
        if (str.CompareTo(TotalPlayed3Times) == 0) return 11;
        if (str.CompareTo(TotalPlayed5Times) == 0) return 12;
        if (str.CompareTo(WatchVideo) == 0) return 13;
        if (str.CompareTo(ShareFacebook1Times) == 0) return 14;
        if (str.CompareTo(ShareFacebook5Times) == 0) return 15;
        if (str.CompareTo(PlayHardMode) == 0) return 16;
        if (str.CompareTo(PlayCrazyMode) == 0) return 17;
        if (str.CompareTo(SpinLuckyWheel) == 0) return 18;
        if (str.CompareTo(UseX2Gold) == 0) return 19;
        if (str.CompareTo(UseBomb) == 0) return 20;
        if (str.CompareTo(WinHardMode) == 0) return 21;
        if (str.CompareTo(WinCrazyMode) == 0) return 22;

        return -1;
    }
}

/// <summary>
/// The id, detail and t_key fields are written as XML attributes. The remaining public fields are
/// written by XmlSerializer as child elements.
/// </summary>
public class DailyConquest
{
    [XmlAttribute("id")]
    public string id;
    [XmlAttribute("detail")]
    public string detail;
    [XmlAttribute("t_key")]
    public string t_key;
    public bool complete;
    public int require;
    public int progress;
    public int reward;
    public int reward_plus;
}

[XmlRoot("DailyQuestCollection")]
public class DailyQuestCollection
{
    [XmlArray("Conquests"), XmlArrayItem("Conquest")]
    public DailyConquest[] Conquests;

    /// <summary>
    /// Overwrites the whole stored collection under the "dailyquestxml" key each time it is called.
    /// </summary>
    public void Save()
    {
        var serializer = new XmlSerializer(typeof(DailyQuestCollection));
        using (var writer = new StringWriter())
        {
            serializer.Serialize(writer, this);
            PlayerPrefs.SetString("dailyquestxml", writer.ToString());
        }
    }

    public static DailyQuestCollection Load(TextAsset textAsset)
    {
        var serializer = new XmlSerializer(typeof(DailyQuestCollection));
        // GetString returns an empty string when the key is absent, so an empty value means
        // nothing has been saved yet.
        string xml = PlayerPrefs.GetString("dailyquestxml");
        if (xml.Length == 0)
        {
            using (var reader = new StringReader(textAsset.text))
            {
                var container = serializer.Deserialize(reader) as DailyQuestCollection;
                // Stores the bundled XML itself, so the next Load reads from PlayerPrefs even
                // before Save is called.
                PlayerPrefs.SetString("dailyquestxml", textAsset.text);
                reader.Close();
                return container;
            }
        }
        using (var reader = new StringReader(xml))
        {
            var container = serializer.Deserialize(reader) as DailyQuestCollection;
            reader.Close();
            return container;
        }
    }

    /// <summary>
    /// Always reads the bundled definitions and ignores saved progress. This gives a reference copy
    /// to compare against the player's data.
    /// </summary>
    public static DailyQuestCollection LoadResource(TextAsset textAsset)
    {
        var serializer = new XmlSerializer(typeof(DailyQuestCollection));
        using (var reader = new StringReader(textAsset.text))
        {
            var container = serializer.Deserialize(reader) as DailyQuestCollection;
            reader.Close();
            return container;
        }
    }

}
