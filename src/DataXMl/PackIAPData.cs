/*
 * Maps the AllPack XML: each pack element lists reward elements whose type attribute names the
 * reward and whose text is read as an integer total.
 */
using System.Xml.Serialization;
using UnityEngine;
namespace DataXMl
{
    public class PackIAPData
    {
        [XmlRoot("AllPack")]
        public class AllPack
        {
            [XmlElement("pack")]
            public PackData[] packs; 
                                   
        }

        public class PackData
        {
            [XmlElement("reward")]
            public RewardData[] rewards;
        }

        public class RewardData
        {
            [XmlAttribute("type")]
            public string type;

            [XmlText]
            public int total;
        }
        
    }
}
