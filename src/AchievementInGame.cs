using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Records achievement progress during play. The Home scene's AchievementManager reads the same
/// saved XML back, so progress made in a level shows there.
/// </summary>
public class AchievementInGame : MonoBehaviour
{

    public static AchievementInGame instance = null;
    public AchievementCollection container;
    public TextAsset textAsset;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        container = AchievementCollection.Load(textAsset);
    }

    /// <summary>
    /// Adds to the running total and saves on every call, like AchievementManager.SetConquest.
    /// </summary>
    public void SetConquest(string sConquest, int value = 1)
    {
        int id = AchievementKey.String2Id(sConquest);
        container.Conquests[id].progress += value;
        this.container.Save();
    }

    /// <summary>
    /// For stage achievements progress is the highest stage reached, not a count: replaying an
    /// earlier stage leaves it unchanged.
    /// </summary>
    public void SetConquestStage(string sConquest, int stage)
    {
        int id = AchievementKey.String2Id(sConquest);
        if (container.Conquests[id].progress < stage)
        {
            container.Conquests[id].progress = stage;
            this.container.Save();
        }
    }
}

/// <summary>
/// Ids are positions in the Conquests array, so the order of achievements in the XML must match
/// these numbers.
/// </summary>
public class AchievementKey
{
    public static readonly string DestroyEnemies = "DestroyEnemies";
    public static readonly string DestroyBosses = "DestroyBosses";
    public static readonly string CompleteToTheStage = "CompleteToTheStage";
    public static readonly string TotalCollectedStars = "TotalCollectedStars";
    public static readonly string TotalPlayedTimes = "TotalPlayedTimes";
    public static readonly string UpgradeTinyShip = "UpgradeTinyShip";
    public static readonly string UseNuclearBomb = "UseNuclearBomb";

    /// <summary>
    /// An unrecognised key returns -1.
    /// </summary>
    public static int String2Id(string str)
    {
        if (str.CompareTo(DestroyEnemies) == 0) return 0;
        if (str.CompareTo(DestroyBosses) == 0) return 1;
        if (str.CompareTo(CompleteToTheStage) == 0) return 2;
        if (str.CompareTo(TotalCollectedStars) == 0) return 3;
        if (str.CompareTo(TotalPlayedTimes) == 0) return 4;
        if (str.CompareTo(UpgradeTinyShip) == 0) return 5;
        if (str.CompareTo(UseNuclearBomb) == 0) return 6;

        return -1;
    }
}

/// <summary>
/// One tier of an achievement: reached when the achievement's progress is at least require, and
/// complete once its reward (gems) has been claimed.
/// </summary>
public class LevelConquest
{
    public bool complete;
    public int require;
    public int reward;
}

/// <summary>
/// detail and t_key are stored as XML attributes; the other fields are child elements. progress is
/// one running total shared by all tiers.
/// </summary>
public class Conquest
{
    [XmlAttribute("detail")]
    public string detail;
    [XmlAttribute("t_key")]
    public string t_key;
    public int progress;

    [XmlArray("LevelConquests"), XmlArrayItem("LevelConquest")]
    public LevelConquest[] LevelConquests;
}

[XmlRoot("AchievementCollection")]
public class AchievementCollection
{
    [XmlArray("Conquests"), XmlArrayItem("Conquest")]
    public Conquest[] Conquests;

    /// <summary>
    /// Overwrites the whole saved document under the "achievementxml" key.
    /// </summary>
    public void Save()
    {
        var serializer = new XmlSerializer(typeof(AchievementCollection));
        using (var writer = new StringWriter())
        {
            serializer.Serialize(writer, this);
            PlayerPrefs.SetString("achievementxml", writer.ToString());
        }
    }

    /// <summary>
    /// Reads the saved document; on a first run the built-in asset is parsed and its text stored
    /// as the save.
    /// </summary>
    public static AchievementCollection Load(TextAsset textAsset)
    {
        var serializer = new XmlSerializer(typeof(AchievementCollection));
        string xml = PlayerPrefs.GetString("achievementxml");
        if (xml.Length == 0)
        {
            using (var reader = new StringReader(textAsset.text))
            {
                var container = serializer.Deserialize(reader) as AchievementCollection;
                PlayerPrefs.SetString("achievementxml", textAsset.text);
                reader.Close();
                return container;
            }
        }
        using (var reader = new StringReader(xml))
        {
            var container = serializer.Deserialize(reader) as AchievementCollection;
            reader.Close();
            return container;
        }
    }

    /// <summary>
    /// Always reads the built-in asset and ignores any saved progress.
    /// </summary>
    public static AchievementCollection LoadResource(TextAsset textAsset)
    {
        var serializer = new XmlSerializer(typeof(AchievementCollection));
        using (var reader = new StringReader(textAsset.text))
        {
            var container = serializer.Deserialize(reader) as AchievementCollection;
            reader.Close();
            return container;
        }
    }

}
