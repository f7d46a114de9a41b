/*
 * Serializable room record whose field names match the keys that JsonUtility writes and that
 * ParserUtil.parseRoomInfo reads; the initializers are a new room's values and fill any key a
 * snapshot lacks.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Database.Model
{
    [Serializable]
    public class RoomModel
    {
        /// <summary>
        /// room_status holds one of these four codes, and a new model starts at ROOM_STATUS_OPEN.
        /// </summary>
        public const int ROOM_STATUS_OPEN = 0;
        public const int ROOM_STATUS_CLOSED = 1;
        public const int ROOM_STATUS_PLAYING = 2;
        public const int ROOM_STATUS_COMPLETED = 3;

        public int room_status = 0;

        public int required_star;

        public int max_player = 2;

        public int bet_gems = 50;

        public int bet_gold = 5000;

        public int player_count = 1;

        public string room_name = "Room VELDANIA";

        public string room_pass = string.Empty;

        public int total_bet_gems = 50;

        public int total_bet_gold = 5000;

        public long date_created = 1000;
    }
}
