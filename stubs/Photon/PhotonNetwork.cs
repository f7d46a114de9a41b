// Stand-in for PUN 2's front (Photon.Pun): the static PhotonNetwork the game calls, over the one
// LoadBalancingClient of Realtime.cs, and PhotonHandler, the hidden DontDestroyOnLoad object whose
// Update runs, on the main thread, the callbacks of what the network brought (as PUN's own
// PhotonHandler does). Only the members the game uses, plus Disconnect (for a deliberate drop).
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        static readonly LoadBalancingClient s_Client = new LoadBalancingClient();

        public static LoadBalancingClient NetworkingClient { get { return s_Client; } }

        public static AuthenticationValues AuthValues
        {
            get { return s_Client.AuthValues ?? (s_Client.AuthValues = new AuthenticationValues()); }
            set { s_Client.AuthValues = value; }
        }

        public static Player LocalPlayer { get { return s_Client.LocalPlayer; } }
        public static Room CurrentRoom { get { return s_Client.CurrentRoom; } }
        public static TypedLobby CurrentLobby { get { return s_Client.CurrentLobby; } }
        public static bool InRoom { get { return s_Client.InRoom; } }
        public static bool IsMasterClient { get { return s_Client.IsMasterClient; } }
        public static Player[] PlayerList { get { return s_Client.PlayerList; } }

        public static bool JoinLobby()
        {
            return s_Client.OpJoinLobby(TypedLobby.Default);
        }

        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            return s_Client.OpJoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers);
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            return s_Client.OpCreateRoom(roomName, roomOptions, typedLobby, expectedUsers);
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null)
        {
            return s_Client.OpJoinRoom(roomName, expectedUsers);
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            return s_Client.OpLeaveRoom();
        }

        public static bool FindFriends(string[] friendsToFind)
        {
            return s_Client.OpFindFriends(friendsToFind);
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            return s_Client.OpRaiseEvent(eventCode, eventContent, raiseEventOptions, sendOptions);
        }

        public static bool Reconnect()
        {
            return s_Client.Reconnect();
        }

        public static bool ReconnectAndRejoin()
        {
            return s_Client.ReconnectAndRejoin();
        }

        public static void Disconnect()
        {
            s_Client.Disconnect();
        }
    }

    /// <summary>Runs the network's callbacks on the main thread, once a frame.</summary>
    internal sealed class PhotonHandler : MonoBehaviour
    {
        static PhotonHandler s_Instance;

        /// <summary>Makes the handler object if there is none (or the engine was reset). Main thread only.</summary>
        internal static void Ensure()
        {
            if (s_Instance != null) return;
            GameObject go = new GameObject("PhotonMono");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<PhotonHandler>();
        }

        void Update()
        {
            PhotonNetwork.NetworkingClient.DispatchIncoming();
        }
    }
}
