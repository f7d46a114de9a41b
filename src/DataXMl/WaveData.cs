/*
 * Maps a level's wave XML: a root with health multipliers for Hard and Crazy modes and a list of
 * waves. Each wave holds orbits, and each orbit holds its enemies and environment pieces.
 * Attributes drive timing, angles, scale and links between orbits. XmlIgnore fields hold runtime
 * state, such as the enemy objects spawned in an orbit and its Orbit object.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
namespace DataXMl
{
    [XmlRoot("root")]
    public class WaveLevel
    {
        /// <summary>
        /// Field initializers survive deserialization when the attribute is absent, so a file
        /// without these attributes gets 3 and 5.
        /// </summary>
        [XmlAttribute("IncreaseHealthHard")]
        public float increaseHealthHardMode = 3;
        [XmlAttribute("IncreaseHealthCrazy")]
        public float increaseHealthCrazyMode = 5;


        [XmlElement("wave")]
        public WaveData[] waves;
    }


    public class WaveData
    {
        [XmlAttribute("id")]
        public int id;
        [XmlAttribute("timeSpawnBox")]
        public string timeSpawnBox;
        [XmlAttribute("mapType")]
        public int mapType;
        [XmlAttribute("fixedMapEndless")]
        public int fixedMapEndless; 

        [XmlElement("orbit")]
        public OrbitData[] orbits;

        [XmlIgnore]
        public int totalEnemyInwave;
    }

    public class OrbitData
    {
        [XmlAttribute("id")]
        public int id;

        [XmlAttribute("timestart")]
        public float timeStart;

        [XmlAttribute("timedelay")]
        public float timeDelay;

        [XmlAttribute("IncreaseEnemyHard")]
        public int increaseEnemyHard;

        [XmlAttribute("IncreaseEnemyCrazy")]
        public int increaseEnemyCrazy;

        [XmlAttribute("idChild")]
        public int idChild;

        [XmlElement("enemy")]
        public EnemyData[] enemys;

        [XmlElement("environment")]
        public EnviromentData[] environments;

        /// <summary>
        /// The list is created with each instance, so every orbit starts with its own empty list.
        /// </summary>
        [XmlIgnore]
        public List<GameObject> enemyInOrbit = new List<GameObject>();

        [XmlIgnore]
        public Orbit orbit;
    }

    public class EnemyData
    {
        [XmlAttribute("id")]
        public int id;

        [XmlAttribute("SpawnItem")]
        public int typeItemSpawn;

        [XmlAttribute("DifficultlySpawn")]
        public string difficultlySpawn;

        [XmlAttribute("startAngle")]
        public float startAngle;

        /// <summary>
        /// When the attribute is missing, -1 stays, a value that no real index or positive time can
        /// take.
        /// </summary>
        [XmlAttribute("ConnectOrbit")]
        public int orbitConnect = -1;

        [XmlAttribute("indexInOrbit")]
        public int id_InOrbitConnect = -1;

        [XmlAttribute("speedParentMove")]
        public float speedParentMove = -1;

        [XmlAttribute("Duration")]
        public float duration = -1;
    }

    public class EnviromentData
    {
        [XmlAttribute("id")]
        public int id;

        [XmlAttribute("startAngle")]
        public float startAngle;

        /// <summary>
        /// Scale defaults to 1, so an omitted attribute leaves the piece unscaled.
        /// </summary>
        [XmlAttribute("startScaleX")]
        public float startScaleX = 1f;

        [XmlAttribute("startScaleY")]
        public float startScaleY = 1f;

        [XmlAttribute("speedParentMove")]
        public float speedParentMove = -1;
    }
}
