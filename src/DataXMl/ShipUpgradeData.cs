/*
 * Holds one upgrade level read by XmlSerializer: an id attribute plus damage, health and gold and
 * gem price elements.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;

namespace DataXMl
{
    public class ShipUpgradeData
    {
        [XmlAttribute("id")] public int id;
        [XmlElement("Damage")] public int Damage;
        [XmlElement("Health")] public int Health;
        [XmlElement("PriceGold")] public int PriceUpgradeGold;
        [XmlElement("PriceGem")] public int PriceUpgradeGem;
    }
}
