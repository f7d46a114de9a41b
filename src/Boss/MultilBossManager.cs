/*
 * Counts the bosses listed in AllBoss and finishes the level once each has reported dying. Awake
 * sets the singleton and the count; Start adds all but one boss to the level's enemy total.
 */
using UnityEngine;

namespace Boss
{
    public class MultilBossManager : MonoBehaviour
    {
        public GameObject[] AllBoss;
        public static MultilBossManager instance;

        int maxBoss = 0;
        void Awake()
        {
            instance = this;

            maxBoss = AllBoss.Length;
        }

        void Start()
        {
            // With three bosses this adds 2 to the total.
            LevelManager.instance.totalEnemyInGame += maxBoss - 1; 
        }

        public void reportBossDied()
        {
            maxBoss--;
            // When the last report arrives, the player is shielded and the level is completed.
            if (maxBoss <= 0)
            {
                //time to win
                PlayerClient.instance.UsingShield = true;
                LevelManager.instance.DoneLevel();
            }
        }
    }
}
