/*
 * Reads the main-ship skill table from the MainShip/Skills text resource once and caches it in
 * dataLoaded. The XML wraps three lists: B_Skills, A_Skills and S_Skills. Every skill carries a
 * description and a localization key; rank A adds a countdown time, and rank S adds damage,
 * health, ability and restore values.
 */
using System.Xml.Serialization;
using UnityEngine;
namespace DataXMl
{
    [XmlRoot("SkillMainShip")]
    public class SkillMainShipData
    {
        [XmlArray("B_Skills")]
        [XmlArrayItem("SkillRankB")]
        public SkillRankB[] B_Skills;

        [XmlArray("A_Skills")]
        [XmlArrayItem("SkillRankA")]
        public SkillRankA[] A_Skills;

        [XmlArray("S_Skills")]
        [XmlArrayItem("SkillRankS")]
        public SkillRankS[] S_Skills;


        #region class
        public class BaseSkillData 
        {
            [XmlElement("Description")]
            public string description;

            [XmlElement("KeyLocalize")]
            public string keyLocalize;
        }
        /// <summary>
        /// Adds nothing to the base fields; only the element name differs.
        /// </summary>
        public class SkillRankB : BaseSkillData
        {
           

        }
        public class SkillRankA : BaseSkillData
        {
            [XmlElement("TimeCountDown")]
            public float timeCountDown;
        }
        public class SkillRankS : BaseSkillData
        {
            [XmlElement("IncreaseDamage")]
            public float increaseDamage;

            [XmlElement("IncreaseHealth")]
            public float increaseHealth;

            [XmlElement("DecreaseAbilities")]
            public float decreaseAbilities;

            [XmlElement("RestoreHealth")]
            public float restoreHealth;
        }
        #endregion
        public static SkillMainShipData dataLoaded;

        public static SkillMainShipData getData()
        {
            

            // After the first load, every call returns the same instance, so changes one caller
            // makes to it are seen by all callers.
            if (dataLoaded != null)
            {
                return dataLoaded;
            }

            TextAsset textAsset = null;
            // The as cast yields null if no text asset is found at this path, and reading text
            // then throws.
            textAsset = Resources.Load("MainShip/Skills") as TextAsset;
            XmlSerializer serializer = new XmlSerializer(typeof(SkillMainShipData));
            using (System.IO.StringReader reader = new System.IO.StringReader(textAsset.text))
            {
                dataLoaded = serializer.Deserialize(reader) as SkillMainShipData;
            }

            return dataLoaded;
        }
       
    }
}
