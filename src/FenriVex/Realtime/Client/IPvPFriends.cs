using System.Collections.Generic;
using Photon.Realtime;

namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// Presence of other players and the state of this client's connection.
    /// Register with PhotonClient.PhotonClientApi.AddCallbackTarget.
    /// </summary>
    public interface IPvPFriends
    {
        /// <summary>
        /// Answer to PhotonClient.FindFriends: which of the players asked for are online or in a
        /// room.
        /// </summary>
        void OnFriendListUpdate(List<FriendInfo> friendList);

        /// <summary>
        /// False when the server stopped answering the ping sent while in a room.
        /// </summary>
        void OnConnectionNetwork(bool tillConnected);
    }
}
