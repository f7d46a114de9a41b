using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace DataXMl
{
    /// <summary>
    /// Reads the game's XML data (level map, level waves, ships) into the DataXMl classes and keeps
    /// the campaign progress in PlayerPrefs.
    /// </summary>
    public class XMLManager
    {
        private static XMLManager instance;

        public static XMLManager GetInstance()
        {
            if (instance == null)
            {
                instance = new XMLManager();
            }
            return instance;
        }

        /// <summary>
        /// The level map built inside the game: one level element per campaign level.
        /// </summary>
        public static TextAsset GetLevelData()
        {
            return Resources.Load("AllLevel/LevelMap") as TextAsset;
        }

        #region level map
        /// <summary>
        /// The progress saved under key wins over the xml built inside the game, so stars and
        /// unlocks last between runs.
        /// </summary>
        public DataLevel.RootData LoadDataLevelMap(string xml, string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                xml = PlayerPrefs.GetString(key);
            }
            DataLevel.RootData.dataLoaded = Deserialize<DataLevel.RootData>(xml);
            DataLevel.RootData.lastleveldone = -1;
            return DataLevel.RootData.dataLoaded;
        }

        /// <summary>
        /// Writes the whole level map under key.
        /// </summary>
        public void SaveDataLevelMap(DataLevel.RootData data, string key)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DataLevel.RootData));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, data);
                PlayerPrefs.SetString(key, writer.ToString());
            }
            DataLevel.RootData.dataLoaded = data;
            DataLevel.RootData.lastleveldone = -1;
        }

        /// <summary>
        /// One-based number of the highest level passed (star 1 done on any difficulty, the same
        /// test that unlocks the next level), 0 when none is passed yet.
        /// </summary>
        public int getLastLevelDone()
        {
            if (DataLevel.RootData.lastleveldone >= 0)
            {
                return DataLevel.RootData.lastleveldone;
            }
            if (DataLevel.RootData.dataLoaded == null)
            {
                LoadDataLevelMap(GetLevelData().text, "leveldata");
            }

            int lastLevel = 0;
            for (int i = 0; i < DataLevel.RootData.dataLoaded.levels.Length; i++)
            {
                DataLevel.LevelData level = DataLevel.RootData.dataLoaded.levels[i];
                if (level.Normal.star1.complete == 1 || level.Hard.star1.complete == 1 || level.Crazy.star1.complete == 1)
                {
                    lastLevel = i + 1;
                }
            }
            DataLevel.RootData.lastleveldone = lastLevel;
            return lastLevel;
        }
        #endregion

        public WaveLevel LoadDataLevelInGame(string xml)
        {
            return Deserialize<WaveLevel>(xml);
        }

        #region ship
        /// <summary>
        /// Each main ship is read once from MainShip/mainship{index} and kept in
        /// MainShipData.dataloaded.
        /// </summary>
        public MainShipData LoadDataMainShip(int index)
        {
            if (MainShipData.dataloaded[index] == null)
            {
                TextAsset textAsset = Resources.Load("MainShip/mainship" + index) as TextAsset;
                MainShipData.dataloaded[index] = Deserialize<MainShipData>(textAsset.text);
            }
            return MainShipData.dataloaded[index];
        }

        /// <summary>
        /// Each tiny ship is read once from TiniShip/tiniship{index}, the files the tiny ship tab
        /// loads, and kept in TinyShipData.dataloaded.
        /// </summary>
        public TinyShipData LoadDataTinyShip(int index)
        {
            if (TinyShipData.dataloaded[index] == null)
            {
                TextAsset textAsset = Resources.Load("TiniShip/tiniship" + index) as TextAsset;
                TinyShipData.dataloaded[index] = LoadDataTinyShip(textAsset.text);
            }
            return TinyShipData.dataloaded[index];
        }

        /// <summary>
        /// A new copy on every call, so the caller may change its prices.
        /// </summary>
        public TinyShipData LoadDataTinyShip(string xml)
        {
            return Deserialize<TinyShipData>(xml);
        }
        #endregion

        private static T Deserialize<T>(string xml) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader) as T;
            }
        }
    }
}
