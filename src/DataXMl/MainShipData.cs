/*
 * Ship XML for main ships; dataloaded has ten slots, all null at first.
 */
using System.Xml.Serialization;

namespace DataXMl
{
   [XmlRoot("Ship")]
    public class MainShipData : ShipData
    {
        public static MainShipData[] dataloaded = new MainShipData[10];
    }
}
