/*
 * Describes the level-progress XML: an AllLevel root with an id attribute and one level element
 * per stage. Each level carries an unlock value, the stars it requires, the last chosen
 * difficulty, and Normal, Hard and Crazy blocks of three stars. Each star holds its description
 * and gold reward as attributes and a completion number as text.
 */
using System.Xml.Serialization;

namespace DataXMl
{
    public class DataLevel
    {
        [XmlRoot("AllLevel")]
        public class RootData
        {
            public static RootData dataLoaded;

            /// <summary>
            /// Like dataLoaded, this is static, so XmlSerializer skips it. It starts at -1, which
            /// matches no index in levels.
            /// </summary>
            public static int lastleveldone = -1;

            [XmlAttribute("id")]
            public int id;

            [XmlElement("level")]
            public LevelData[] levels;
        }

        public class LevelData
        {
            [XmlElement("unlock")]
            public int unlock;

            [XmlElement("requirestar")]
            public int requireStar;

            [XmlElement("LastDifficultly")]
            public int lastChooseDifficult;

            [XmlElement("Normal")]
            public DifficultlyData Normal;

            [XmlElement("Hard")]
            public DifficultlyData Hard;

            [XmlElement("Crazy")]
            public DifficultlyData Crazy;
        }

        public class DifficultlyData
        {
            [XmlElement("Star1")]
            public StarData star1;

            [XmlElement("Star2")]
            public StarData star2;

            [XmlElement("Star3")]
            public StarData star3;
        }

        public class StarData
        {
            [XmlAttribute("description")]
            public string description;

            [XmlAttribute("reward")]
            public int rewardGold;

            [XmlText]
            public int complete;
        }
    }
}
