/*
 * Plain data record for one player in a session: id, name, role and join status codes, health,
 * chosen ship numbers and a long score, with a copy constructor and a debug string.
 */
using UnityEngine;

namespace Assets.Scripts.Database.Model
{
    public class DBPlayer
    {
        /// <summary>
        /// The role pair and the status triple reuse the numbers 1 and 2, so a stored int only has
        /// meaning alongside the field it came from.
        /// </summary>
        public const int PLAYER_HOST = 1;
        public const int PLAYER_MEMBER = 2;
        public const int PLAYER_PENDING = 1;
        public const int PLAYER_JOINED = 2;
        public const int PLAYER_REMOVED = 3;

        public string player_id = "p_id";
        public string player_name = "VELDANIA Player";

        public int player_status = PLAYER_PENDING;


        public int is_host;

        public int health = 100;       
        public int main_ship;
        public int tiny_ship;
        public long score;        

        public DBPlayer()
        {

        }
        /// <summary>
        /// Copies all eight fields; the strings are immutable, so the new record does not change
        /// when oldPlayer does.
        /// </summary>
        public DBPlayer(DBPlayer oldPlayer)
        {
            is_host = oldPlayer.is_host;
            player_id = oldPlayer.player_id;
            player_name = oldPlayer.player_name;
            player_status = oldPlayer.player_status;
            main_ship = oldPlayer.main_ship;
            tiny_ship = oldPlayer.tiny_ship;
            score = oldPlayer.score;
            health = oldPlayer.health;
        }
        public override string ToString()
        {
            return string.Format("Name: {0}, score = {1}, health = {2}, main_ship = {3}, tiny_ship = {4}, Id = {5}", player_name, score, health, main_ship, tiny_ship, player_id);
        }
    }
}
