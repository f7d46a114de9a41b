/*
 * Maps the SpinReward XML: each Reward element gives a type string and an integer total as child
 * elements.
 */
using System.Xml.Serialization;
using UnityEngine;
namespace DataXMl
{
    public class SpinRewardData 
    {
        [XmlRoot("SpinReward")]
        public class RootData
        {
            [XmlElement("Reward")]
            public Reward[] rewards;
        }

        public class Reward
        {
            [XmlElement("type")]
            public string type;

            [XmlElement("total")]
            public int total;
        }
    }
}
