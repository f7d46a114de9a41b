/*
 * Loads arena progression from the Arena/Arena text resource and overlays each level's saved win
 * count and each arena's claimReward from the pref_arena_xml PlayerPrefs string. It then rebuilds
 * the unlock flags and caches the result in data_loaded. SaveArenaLevelWin records a win on that
 * cached object, updates the unlocks it affects and calls SaveData, which writes the whole object
 * back to the same key, so GetData must have run before either of them. Unlock flags are
 * XmlIgnore, so they are never stored and are always recomputed from process and requireWin.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.IO;

namespace DataXMl
{
    [XmlRoot("Gladiator")]
    public class GladiatorData
    {
        public static GladiatorData data_loaded;

        
        [XmlElement("Arena")]
        public ArenaData[] arenas;
        public class ArenaData
        {
            [XmlIgnore] public bool unlock;

            [XmlAttribute("name")]
            public string name;

            [XmlElement("ClaimReward")]
            public int claimReward;

            [XmlElement("MaxScenesLevel")]
            public int maxSceneLevels;

            [XmlArray("ListBossID")]
            [XmlArrayItem("BossID")]
            public int[] bossIDs;

            [XmlElement("Level")]
            public LevelArena[] levels;
        }


        public class LevelArena
        {
            [XmlIgnore]
            public bool unlock;
            [XmlElement("Process")]
            public int process;

            [XmlElement("BetGolds")]
            public int betGolds;

            [XmlElement("BetGems")]
            public int betGems;

            [XmlElement("RequireWin")]
            public int requireWin;

            [XmlElement("PercentHasBoss")]
            public int percentHasBoss;
        }

        #region load gladiator 
        public static GladiatorData GetData()
        {
            // Later calls reuse the cache, so the resource and the saved XML are read once per
            // run.
            if (data_loaded != null)
            {
                return data_loaded;
            }
            GladiatorData data = null;
            // we load all data from xml resources build inside game
            TextAsset textAsset =null;

            textAsset = Resources.Load("Arena/Arena") as TextAsset;
            XmlSerializer serializer = new XmlSerializer(typeof(GladiatorData));
            using (StringReader reader = new StringReader(textAsset.text))
            {
                data_loaded = serializer.Deserialize(reader) as GladiatorData;
            }

            // the saved arena progress is merged into the data loaded from resources

            if (PlayerPrefs.HasKey("pref_arena_xml"))
            {
                using (StringReader reader = new StringReader(PlayerPrefs.GetString("pref_arena_xml")))
                {
                    data = serializer.Deserialize(reader) as GladiatorData;
                }
                // Only indices present in both copies are merged, so a save made against a
                // resource with a different number of arenas or levels cannot index past either
                // array. For example, 3 saved arenas against 5 in resources merge the first 3 and
                // leave the other 2 at resource values.
                int minLengthAracne = data.arenas.Length <= data_loaded.arenas.Length ? data.arenas.Length : data_loaded.arenas.Length;
                for(int i  = 0; i < minLengthAracne; i++)
                {
                    int minLeghtLevel = data.arenas[i].levels.Length <= data_loaded.arenas[i].levels.Length ? data.arenas[i].levels.Length : data_loaded.arenas[i].levels.Length;
                    for (int j = 0; j < minLeghtLevel; j++)
                    {
                        // Only progress fields come from the save; bets, requireWin and boss data
                        // keep the resource values.
                        data_loaded.arenas[i].levels[j].process = data.arenas[i].levels[j].process;
                    }
                    data_loaded.arenas[i].claimReward = data.arenas[i].claimReward;
                }
                
            }
          
            #region assign unlock
            // The first arena and each arena's first level are open. Every following level opens
            // when the one before has process at least requireWin; for example, requireWin 3 with
            // process 2 keeps the next level locked.
            for (int i = 0; i < data_loaded.arenas.Length; i++)
            {
                data_loaded.arenas[0].unlock = true;
                data_loaded.arenas[i].levels[0].unlock = true;


                for (int j = 0; j < data_loaded.arenas[i].levels.Length - 1; j++)
                {
                    if (data_loaded.arenas[i].levels[j].process >= data_loaded.arenas[i].levels[j].requireWin)
                    {
                        data_loaded.arenas[i].levels[j + 1].unlock = true;
                    }
                    else data_loaded.arenas[i].levels[j + 1].unlock = false;
                }

                // A cleared last level opens the next arena. This step only ever sets true, so
                // after a load an arena other than the first stays locked unless its predecessor's
                // last level is cleared.
                if (data_loaded.arenas[i].levels[data_loaded.arenas[i].levels.Length - 1].process >= data_loaded.arenas[i].levels[data_loaded.arenas[i].levels.Length - 1].requireWin)
                {
                    if (i < data_loaded.arenas.Length - 1)
                        data_loaded.arenas[i + 1].unlock = true;
                }
            }
            #endregion

            return data_loaded;
        }
        #endregion
        #region str
        public static void SaveArenaLevelWin( int index_arena, int index_level)
        {
            // Counts one more win on this level. With requireWin 3, the win that brings process
            // from 2 to 3 opens the next level.
            data_loaded.arenas[index_arena].levels[index_level].process += 1;
            if (index_level< data_loaded.arenas[index_arena].levels.Length-1 && data_loaded.arenas[index_arena].levels[index_level].process >= data_loaded.arenas[index_arena].levels[index_level].requireWin)
            {
              
                data_loaded.arenas[index_arena].levels[index_level+1].unlock = true;
            }
            // check to unlock arena new
            if (data_loaded.arenas[index_arena].levels[data_loaded.arenas[index_arena].levels.Length - 1].process >= data_loaded.arenas[index_arena].levels[data_loaded.arenas[index_arena].levels.Length - 1].requireWin)
            {
                if (index_arena < data_loaded.arenas.Length - 1)
                    data_loaded.arenas[index_arena + 1].unlock = true;
            }
            // Saving after each win keeps pref_arena_xml in step with the cached data.
            SaveData();
        }
        public static void SaveData()
        {
            string xmldata = string.Empty;
            XmlSerializer serializer = new XmlSerializer(typeof(GladiatorData));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, data_loaded);
                xmldata = writer.ToString();
            }
            PlayerPrefs.SetString("pref_arena_xml", xmldata);
        }
        #endregion
    }
}
