namespace VELDANIA.Configs
{
    //Define variables for Arena Mode

    public class ArenaConfig
    {
        //Key PlayerPrefs ArenaData Load

        public const string key_pref_arenaXML = "pref_arena_xml"; 
        /// <summary>
        /// Path without extension, the form Unity's Resources.Load expects; it is used alongside
        /// the PlayerPrefs key above for arena data.
        /// </summary>
        public const string location_arenaXML = "Arena/Arena"; 

        //MinionStats

        public const int BaseHealthEnemyArena = 8500;

        //BossStats

        public const int BaseHealthBossArena = 100000;
        /// <summary>
        /// Count of boss prefab variants for the arena.
        /// </summary>
        public const int maxBossPrefabsArena = 4;

        //Levels UpGrade Stars

        public const float BetLost = 0.05f;   //Falling For Level Up in Arena 5%
    }
}
