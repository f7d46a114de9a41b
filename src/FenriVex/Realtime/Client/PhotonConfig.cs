/*
 * Holds fixed client settings: an event-queue switch, the master server address and a ping
 * threshold.
 */
namespace FenriVex.Realtime.Client
{
    public class PhotonConfig
    {
        public static readonly bool USE_EventMessageQueue = true;

        /// <summary>
        /// Host and port share one string, split by a colon.
        /// </summary>
        public const string MASTER_SERVER_IP = "game-server.example:5055";

        public const int SEND_PING_THRESHOLD = 8000;

        public PhotonConfig()
        {

        }
    }
}
