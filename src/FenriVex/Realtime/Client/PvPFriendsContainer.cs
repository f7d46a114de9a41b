using System.Collections.Generic;
using Photon.Realtime;

namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// The registered IPvPFriends targets; each call is passed on to all of them, over a copy of
    /// the list so a target may remove itself while it is being called.
    /// </summary>
    public class PvPFriendsContainer : IPvPFriends
    {
        private readonly List<IPvPFriends> targets = new List<IPvPFriends>();

        /// <summary>
        /// A target is kept once, however often it is added.
        /// </summary>
        public void AddCallbackTarget(IPvPFriends target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void RemoveCallbackTarget(IPvPFriends target)
        {
            targets.Remove(target);
        }

        public void OnFriendListUpdate(List<FriendInfo> friendList)
        {
            foreach (IPvPFriends target in targets.ToArray())
            {
                target.OnFriendListUpdate(friendList);
            }
        }

        public void OnConnectionNetwork(bool tillConnected)
        {
            foreach (IPvPFriends target in targets.ToArray())
            {
                target.OnConnectionNetwork(tillConnected);
            }
        }
    }
}
