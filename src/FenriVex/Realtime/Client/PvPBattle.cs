namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// The match a player takes part in: the room, the stake, and the level both sides play.
    /// The room creator's values become the room properties (game, golds, gems, arena_index,
    /// arena_level) that random joins match on.
    /// </summary>
    public class PvPBattle
    {
        /// <summary>
        /// 0 while playing, 1 once this side has sent its finish, 2 once the finish is confirmed.
        /// Updates are sent and taken only in state 0.
        /// </summary>
        public int state;
        /// <summary>
        /// 100 gold bet, 101 gem bet, 102 revenge, 103 arena.
        /// </summary>
        public int gameType;
        /// <summary>
        /// Stake in gold; taken when the match starts, paid back twice on a PvP win.
        /// </summary>
        public int golds;
        /// <summary>
        /// Stake in gems, settled like golds.
        /// </summary>
        public int gems;
        /// <summary>
        /// Campaign level played in PvP (scene "level{N}"), or the scene level of the arena.
        /// </summary>
        public int level;
        public int levelDifficult;
        /// <summary>
        /// Index into the arena's bossIDs; -1 when the round has no boss.
        /// </summary>
        public int arenaBossID = -1;
        public int arena_index;
        public int arena_level;
        public int arena_supportitem;
        /// <summary>
        /// Name of the room an invitation asks to join.
        /// </summary>
        public string Room;
        /// <summary>
        /// A match is one against one.
        /// </summary>
        public byte maxPlayers = 2;

        public void Clone(PvPBattle other)
        {
            state = other.state;
            gameType = other.gameType;
            golds = other.golds;
            gems = other.gems;
            level = other.level;
            levelDifficult = other.levelDifficult;
            arenaBossID = other.arenaBossID;
            arena_index = other.arena_index;
            arena_level = other.arena_level;
            arena_supportitem = other.arena_supportitem;
            Room = other.Room;
            maxPlayers = other.maxPlayers;
        }
    }
}
