namespace VELDANIA.Constant.PhotonAPI
{
    /// <summary>
    /// Integer codes exchanged with the server; values must match the server side.
    /// </summary>
    public class ConstantValue
    {
        /// <summary>
        /// Ranking ids 1 to 4 select the leaderboard mode.
        /// </summary>
        public const int ID_RANKING_BY_CAMPAIGN = 1;
        /// <summary>
        /// Ranking by EndLess
        /// </summary>
        public const int ID_RANKING_BY_ENDLESS = 2;
        /// <summary>
        /// Ranking by PVP
        /// </summary>
        public const int ID_RANKING_BY_PVP = 3;
        /// <summary>
        /// Ranking by Boss Mode
        /// </summary>
        public const int ID_RANKING_BY_BOSS_MODE = 4;
        /// <summary>
        /// Options login by quick connect
        /// </summary>
        public const int LOGIN_BY_QUICK = 0;
        /// <summary>
        /// Options login by facebook
        /// </summary>
        public const int LOGIN_BY_FACEBOOK = 1;
        /// <summary>
        /// Options login by google
        /// </summary>
        public const int LOGIN_BY_GOOGLE = 2;
        /// <summary>
        /// avatar none player
        /// </summary>
        public const int NONE_AVATAR = -1;
        /// <summary>
        /// api status value ok 
        /// </summary>
        public const int STATUS_OK = 0;
        /// <summary>
        /// api status value network error
        /// </summary>
        public const int STATUS_NETWORK_ERROR = 401;
        /// <summary>
        /// api status value http error
        /// </summary>
        public const int STATUS_HTTP_ERROR = 500;
        /// <summary>
        /// api status value unknow error
        /// </summary>
        public const int STATUS_UNKNOW_ERROR = 302;

        // API KEY For Authentication OPENAPI
        public const string API_KEY = "YOUR_API_KEY";
    }
}
