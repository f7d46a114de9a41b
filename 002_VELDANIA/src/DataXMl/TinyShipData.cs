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
    }
}
