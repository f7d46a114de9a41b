/*
 * Maps the shared ship XML. It holds repeated Upgrade elements with damage, health and gold or gem
 * cost per tier, a ShipPrice block, and a ShipInfo block with name, default description and
 * localization key. It also holds wrapped lists for skill indices, health per rank and rank-up
 * requirements.
 */
using System.Xml.Serialization;

namespace DataXMl
{
    public class ShipData
    {

        

        /// <summary>
        /// XmlIgnore fields are neither read nor written, so they keep their defaults after
        /// deserialization until code assigns them.
        /// </summary>
        [XmlIgnore]
        public string description;

        [XmlIgnore]
        public int max_Damage_Rank_C;

        /// <summary>
        /// There is no XmlArray wrapper here, so Upgrade elements sit directly under Ship.
        /// </summary>
        [XmlElement("Upgrade")]
        public ShipUpgradeData[] upgrades;

        [XmlElement("ShipPrice")]
        public ShipPrice shipPrice;

        [XmlElement("ShipInfo")]
        public ShipInfo shipInfo;

        [XmlArray("Skills")]
        [XmlArrayItem("SkillIndex")]
        public int[] indexSkillRank;

        [XmlArray("HealthRank")]
        [XmlArrayItem("Health")]
        public int[] healthRank;

        /// <summary>
        /// Each Rank item names the cards needed plus an arena index and a level index within that
        /// arena.
        /// </summary>
        [XmlArray("ConditionUprank")]
        [XmlArrayItem("Rank")]
        public RequireUprank[] conditionUprank;

        public class ShipUpgradeData
        {
            [XmlAttribute("id")]
            public int id;

            [XmlElement("Damage")]
            public int Damage;

            [XmlElement("Health")]
            public int Health;

            [XmlElement("PriceGold")]
            public int PriceUpgradeGold;

            [XmlElement("PriceGem")]
            public int PriceUpgradeGem;
        }

        public class ShipPrice
        {
            [XmlElement("PriceGold")]
            public int priceGold;

            [XmlElement("PriceGem")]
            public int priceGem;

            [XmlElement("IdIAP")]
            public string IdIAP;

            [XmlElement("CardCraft")]
            public int requireCardCraft;
        }

        public class ShipInfo
        {
            [XmlElement("Name")]
            public string Name;

            [XmlElement("def_Description")]
            public string def_Description;

            [XmlElement("key_Localize")]
            public string key_Localize;
        }

        public class RequireUprank
        {
            [XmlElement("RequireCards")]
            public int requireCards;

            [XmlElement("RequireArena")]
            public int arena_index;

            [XmlElement("RequireLevelArena")]
            public int levelArena_index;
        }
    }
}
