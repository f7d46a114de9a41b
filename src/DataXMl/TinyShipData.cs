using System.Xml.Serialization;

namespace DataXMl
{
    [XmlRoot("Ship")]
    public class TinyShipData : ShipData
    {
        /// <summary>
        /// Fixed at 4 slots, all null at start. Any index outside 0..3 throws.
        /// </summary>
        public static TinyShipData[] dataloaded = new TinyShipData[4];

        /// <summary>
        /// Stars needed to buy the ship (entry 0) and to pass each upgrade tier, as
        /// &lt;RequireStar&gt;&lt;Star&gt;n&lt;/Star&gt;...&lt;/RequireStar&gt;.
        /// </summary>
        [XmlArray("RequireStar")]
        [XmlArrayItem("Star")]
        public int[] requireStar;
    }
}
