/*
 * Reads room and player records out of Firebase snapshots field by field, starting each from a
 * fresh model so that keys which are absent keep the model's initial values. TryGetValue is the
 * shared lookup. parseRoomInfo and parseRoomPlayerInfo convert each value found through its string
 * form into the model's numeric or string fields, and each reports whether any key it knows was
 * present.
 */
using Assets.Scripts.Database.Model;
using Firebase.Database;
using UnityEngine;

namespace Database
{
    public class ParserUtil
    {
        public ParserUtil() { }

        /// <summary>
        /// Returns false with value null when the child is absent; a child that is present has its
        /// Value passed through as is.
        /// </summary>
        public static bool TryGetValue(DataSnapshot dataSnapshot, string path, out object value)
        {
            value = null;
            if (dataSnapshot.HasChild(path))
            {
                value = dataSnapshot.Child(path).Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if at least one known room key exists, so false means roomInfo holds
        /// nothing but a new RoomModel's values.
        /// </summary>
        public static bool parseRoomInfo(DataSnapshot item, out RoomModel roomInfo)
        {
            bool result = false;
            roomInfo = new RoomModel();
            // Set Default
            object max_player = 2;
            object bet_gems = 50;
            object bet_gold = 5000;
            object player_count = 1;
            object room_name = "Room VELDANIA";
            object room_pass = string.Empty;
            object room_status = 0;
            object total_bet_gems = 50;
            object total_bet_gold = 5000;
            object required_star = 0;
            object date_created = 1000;
            // try to load info
            if (TryGetValue(item, "bet_gems", out bet_gems))
            {
                result = true;
                // Numbers go through ToString and then int.Parse, so a stored 50 becomes 50, while
                // a fractional value or text throws FormatException and ends the parse with an
                // exception.
                roomInfo.bet_gems = int.Parse(bet_gems.ToString());
            }
            if (TryGetValue(item, "max_player", out max_player))
            {
                result = true;
                roomInfo.max_player = int.Parse(max_player.ToString());
            }
            if (TryGetValue(item, "bet_gold", out bet_gold))
            {
                result = true;
                roomInfo.bet_gold = int.Parse(bet_gold.ToString());
            }
            if (TryGetValue(item, "player_count", out player_count))
            {
                result = true;
                roomInfo.player_count = int.Parse(player_count.ToString());
            }
            if (TryGetValue(item, "room_status", out room_status))
            {
                result = true;
                roomInfo.room_status = int.Parse(room_status.ToString());
            }
            if (TryGetValue(item, "total_bet_gems", out total_bet_gems))
            {
                result = true;
                roomInfo.total_bet_gems = int.Parse(total_bet_gems.ToString());
            }
            if (TryGetValue(item, "total_bet_gold", out total_bet_gold))
            {
                result = true;
                roomInfo.total_bet_gold = int.Parse(total_bet_gold.ToString());
            }
            if (TryGetValue(item, "required_star", out required_star))
            {
                result = true;
                roomInfo.required_star = int.Parse(required_star.ToString());
            }
            if (TryGetValue(item, "date_created", out date_created))
            {
                result = true;
                // date_created is the only room field parsed as long, matching the model's field
                // type.
                roomInfo.date_created = long.Parse(date_created.ToString());
            }
            if (TryGetValue(item, "room_name", out room_name))
            {
                result = true;
                // string.Format turns a null value into an empty string instead of throwing.
                roomInfo.room_name = string.Format("{0}", room_name);
            }
            if (TryGetValue(item, "room_pass", out room_pass))
            {
                result = true;
                roomInfo.room_pass = string.Format("{0}", room_pass);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as parseRoomInfo for one record under players; true means at least one
        /// known player key was found, and absent keys keep the values of a new DBPlayer.
        /// </summary>
        internal static bool parseRoomPlayerInfo(DataSnapshot item, out DBPlayer player)
        {
            bool result = false;
            player = new DBPlayer();
            // Set Default
            object is_host = 0;
            object player_id = "p_id";
            object player_name = "VELDANIA Player";
            object player_status = 1;
            object main_ship = 0;
            object tiny_ship = 0;
            object score = 0;
            object health = 100;
            // try to load info
            if (TryGetValue(item, "is_host", out is_host))
            {
                result = true;
                // Player numbers use the same ToString and int.Parse path, so a fractional or
                // non-numeric value throws here as well.
                player.is_host = int.Parse(is_host.ToString());
            }
            if (TryGetValue(item, "player_status", out player_status))
            {
                result = true;
                player.player_status = int.Parse(player_status.ToString());
            }
            if (TryGetValue(item, "main_ship", out main_ship))
            {
                result = true;
                player.main_ship = int.Parse(main_ship.ToString());
            }
            if (TryGetValue(item, "tiny_ship", out tiny_ship))
            {
                result = true;
                player.tiny_ship = int.Parse(tiny_ship.ToString());
            }
            if (TryGetValue(item, "health", out health))
            {
                result = true;
                player.health = int.Parse(health.ToString());
            }
            if (TryGetValue(item, "score", out score))
            {
                result = true;
                // score is the only player field parsed with long.Parse, so totals beyond the int
                // range still parse.
                player.score = long.Parse(score.ToString());
            }

            if (TryGetValue(item, "player_id", out player_id))
            {
                result = true;
                // Id and name are taken as the stored value's ToString, with no parsing.
                player.player_id = player_id.ToString();
            }
            if (TryGetValue(item, "player_name", out player_name))
            {
                result = true;
                player.player_name = player_name.ToString();
            }
            return result;
        }
    }
}
