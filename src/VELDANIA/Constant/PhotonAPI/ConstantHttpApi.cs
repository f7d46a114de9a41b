namespace VELDANIA.Constant.PhotonAPI
{
    /// <summary>
    /// Server action paths appended to a base URL.
    /// </summary>
    public class ConstantHttpApi
    {
        /// <summary>
        /// Login Action, post: username, fbID, avatar
        /// </summary>
        public const string ACTION_POST_LOGIN = "/TopPlayer/PostLogin/";
        /// <summary>
        /// Get Player Info API
        /// </summary>
        public const string ACTION_GET_PLAYER_INFO = "/TopPlayer/GetPlayerInfo/{0}/";
        /// <summary>
        /// Action POST PVP Score
        /// </summary>
        public const string ACTION_POST_PVP = "/TopPlayer/PostPvPInfo/";
        /// <summary>
        /// Action submit Score Arena mode
        /// </summary>
        public const string ACTION_POST_ARENA = "/TopPlayer/PostArenaInfo/";
    }
}
