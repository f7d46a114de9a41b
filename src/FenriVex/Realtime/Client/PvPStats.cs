namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// The live numbers of a player during a match, sent to the opponent as they change and with
    /// the finish.
    /// </summary>
    public class PvPStats
    {
        /// <summary>
        /// Percent of full health, 0 to 100.
        /// </summary>
        public int health = 100;
        /// <summary>
        /// Weapon upgrade level; the opponent's HUD lights that many bars.
        /// </summary>
        public int booster;
        public int score;
        public int gold;
        public int destroyEnemyPercent;
        /// <summary>
        /// Sequence number of the last update taken from this player; an update with a lower
        /// number arrived late and is dropped.
        /// </summary>
        public int seqNo;

        public void Reset()
        {
            health = 100;
            booster = 0;
            score = 0;
            gold = 0;
            destroyEnemyPercent = 0;
            seqNo = 0;
        }
    }
}
