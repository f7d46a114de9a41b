using System;

namespace Assets.Scripts.Database.Model
{
    /// <summary>
    /// Device record: the PlayerPrefs keys of this device's player (the same keys the code also
    /// reads by their literal names) and the number generator for room ids.
    /// </summary>
    public class DeviceModel
    {
        public const string KEY_DEVICE = "key_prefs_device_id";
        public const string KEY_DEVICE_DISPLAY_NAME = "key_dev_display_name";
        public const string KEY_DEVICE_AVATAR_ID = "key_dev_avatar_id";
        /// <summary>
        /// Set to 1 once the player's name has been sent to the server.
        /// </summary>
        public const string KEY_HAS_DEVICE_PLAYER_NAME = "key_has_dev_player_name";

        private static readonly object obj = new object();
        private static long lastNumber;

        /// <summary>
        /// Milliseconds since 1970, made one larger than the last one when two calls fall in the
        /// same millisecond, so each call gives a new, larger number.
        /// </summary>
        public static long generateIncrementNumber()
        {
            long number = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            lock (obj)
            {
                if (number <= lastNumber)
                {
                    number = lastNumber + 1;
                }
                lastNumber = number;
            }
            return number;
        }
    }
}
