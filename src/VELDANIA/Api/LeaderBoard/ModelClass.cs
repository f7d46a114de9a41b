/*
 * Serializable JSON bodies for player, PVP and arena uploads, plus records that describe PVP
 * opponents and a revenge list of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Api.LeaderBoard
{
    [Serializable]
    public class UploadPlayerData
    {
        public string player_id;
        public int login_type;
        public string player_name;
        public string avatar_url;
        public int avatar_id;
    }

    [Serializable]
    public class UploadPVPData
    {
        public string player_id;
        public int win;
        public int golds;
        public int gems;
        public int pvp_score;
    }

    [Serializable]
    public class UploadArenaData
    {
        public string player_id;
        public int arena_score;
        public int arena_round;
        public int arena_index;
        public int win;
    }

    [Serializable]
    public class PlayerPVPData
    {
        //USING AS CONST
        public const int OFFLINE = 0;
        /// <summary>
        /// The state values are not in ascending order: OFFLINE is 0, PLAYING is 1, ONLINE is 2.
        /// </summary>
        public const int ONLINE = 2;
        public const int PLAYING = 1;
        public string player_id;
        public string player_name;
        public int golds_lose;
        public int gems_lose;
        public string avatar_url = string.Empty;
        public int avatar_id = -1;
        /// <summary>
        /// state is left out of JSON, so a parsed record holds 0, which equals OFFLINE.
        /// </summary>
        [NonSerialized]
        public int state;
        public long epochTime;
    }

    [Serializable]
    public class RevengePVPData
    {
        public List<PlayerPVPData> listRevenge;
        /// <summary>
        /// Only listRevenge goes through JSON; the dictionary exists in memory only and starts
        /// empty.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, PlayerPVPData> playerDict;

        public RevengePVPData()
        {
            listRevenge = new List<PlayerPVPData>();
            playerDict = new Dictionary<string, PlayerPVPData>();
        }
    }
}
