namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// A player of a realtime PvP or arena match. PlayerData is the local player, Opponent the
    /// other one. Identity (id, name, avatar, ships) is sent to the other side as Photon player
    /// properties; Battle holds the match being played (room, stake, level), PvPInfo the live
    /// numbers exchanged during it, isWin/isDied the result each side reports.
    /// </summary>
    public class VELDANIAPlayer
    {
        /// <summary>
        /// Keys of the event payloads PhotonClient raises. The receiving side reads the same
        /// numbers back as literal byte keys (data[(byte)6] is the health, data[(byte)25] the
        /// sequence number...), so these must stay bytes and keep their values.
        /// </summary>
        public static class VELDANIAPlayerEventKey
        {
            public const byte PlayerMainShip = 4;
            public const byte PlayerTinyShip = 5;
            public const byte PlayerHealth = 6;
            public const byte PlayerBooster = 7;
            public const byte PlayerScore = 8;
            public const byte PlayerGold = 9;
            public const byte PlayerDestroyEnemy = 10;
            /// <summary>
            /// Only sent with event 113, which nothing receives; any key not used by the other
            /// fields of that payload will do.
            /// </summary>
            public const byte PlayerTeamDied = 11;
            public const byte PlayerLoading = 16;
            public const byte PvPLevel = 17;
            public const byte PlayerDied = 18;
            public const byte PlayerWin = 19;
            public const byte PvPLevelDifficult = 21;
            public const byte PlayerSequenceNumber = 25;
            public const byte SupportItem = 28;
            public const byte ArenaBossId = 29;
        }

        /// <summary>
        /// Turns on PhotonClient's debug logging.
        /// </summary>
        public static bool IS_TEST = false;

        public static VELDANIAPlayer PlayerData = new VELDANIAPlayer();
        public static VELDANIAPlayer Opponent = new VELDANIAPlayer();

        public string PlayerId;
        public string Nick;
        /// <summary>
        /// Index of a built-in avatar; -1 when the avatar is loaded from AvatarUrl.
        /// </summary>
        public int AvatarId;
        public string AvatarUrl;
        public int MainShip;
        public int TinyShip;

        /// <summary>
        /// 1 when this player finished the level, 0 otherwise.
        /// </summary>
        public int isWin;
        /// <summary>
        /// 1 when this player's ship was destroyed, 0 otherwise.
        /// </summary>
        public int isDied;
        /// <summary>
        /// Set while the local player is searching, invited or joining, so further invitations are
        /// ignored. Reset leaves it alone: callers set it before resetting.
        /// </summary>
        public bool GotInvite;
        /// <summary>
        /// The invitation was addressed to this player by name (a revenge match).
        /// </summary>
        public bool IsRevenge;

        public PvPBattle Battle = new PvPBattle();
        public PvPStats PvPInfo = new PvPStats();

        /// <summary>
        /// Copies the other player's identity. Battle is left as it is: the room creator has
        /// already copied its own battle (with the stake) into the opponent, and the joiner reads
        /// the room's settings into it right after.
        /// </summary>
        public void Clone(VELDANIAPlayer other)
        {
            PlayerId = other.PlayerId;
            Nick = other.Nick;
            AvatarId = other.AvatarId;
            AvatarUrl = other.AvatarUrl;
            MainShip = other.MainShip;
            TinyShip = other.TinyShip;
        }

        /// <summary>
        /// Clears what belongs to one match (battle settings, live numbers, result) before a new
        /// search and after a match ends; identity and GotInvite stay.
        /// </summary>
        public static void Reset(VELDANIAPlayer player)
        {
            player.Battle = new PvPBattle();
            player.PvPInfo.Reset();
            player.isWin = 0;
            player.isDied = 0;
            player.IsRevenge = false;
        }
    }
}
