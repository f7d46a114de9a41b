/*
 * Keeps an ordered list of IPvPCallbacks targets and relays each of the thirteen callbacks to
 * them, in the order they were added, with the arguments passed through unchanged. Because it
 * implements IPvPCallbacks itself, it can stand wherever a single target is expected.
 */
using System.Collections.Generic;

namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// The registered IPvPCallbacks targets; each call is passed on to all of them. A target may
    /// remove itself while it is being called (e.g. when it loads the next scene), so every call
    /// goes over a copy of the list.
    /// </summary>
    public class PvPCallbacksContainer : IPvPCallbacks
    {
        /// <summary>
        /// A list, not a set, so calls reach targets in the order they were added; matching uses
        /// the targets' own Equals.
        /// </summary>
        private readonly List<IPvPCallbacks> targets = new List<IPvPCallbacks>();

        /// <summary>
        /// A target is kept once, however often it is added.
        /// </summary>
        public void AddCallbackTarget(IPvPCallbacks target)
        {
            // A repeated add is ignored, so one RemoveCallbackTarget is enough to drop a target.
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void RemoveCallbackTarget(IPvPCallbacks target)
        {
            // Removing a target that is not in the list does nothing.
            targets.Remove(target);
        }

        public void OnBattleReplay()
        {
            // The snapshot is taken before the loop. A target removed during the relay, by itself
            // or by an earlier target, still gets this call. A target added during the relay gets
            // only later calls. A target that throws stops the relay for the targets after it.
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleReplay();
            }
        }

        public void OnBattleUpdatedData()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleUpdatedData();
            }
        }

        public void OnBattleGotInvitation()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleGotInvitation();
            }
        }

        public void OnBattleCreatedRoomFailed(short returnCode, string message)
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                // The return code and message go to every target as received.
                target.OnBattleCreatedRoomFailed(returnCode, message);
            }
        }

        public void OnBattleJoinedRoom()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleJoinedRoom();
            }
        }

        public void OnBattleLoading(int percent)
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                // The percent is passed on as given, with no clamping to the 0 to 100 range.
                target.OnBattleLoading(percent);
            }
        }

        public void OnConnected()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnConnected();
            }
        }

        public void OnBattleFinished()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleFinished();
            }
        }

        public void OnWillStartBattle()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnWillStartBattle();
            }
        }

        public void OnPlayerLeftRoom()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnPlayerLeftRoom();
            }
        }

        public void OnBattleJoinedRoomFailed()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnBattleJoinedRoomFailed();
            }
        }

        public void OnJoinedLobby()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnJoinedLobby();
            }
        }

        public void OnReceiveArenaInfo()
        {
            foreach (IPvPCallbacks target in targets.ToArray())
            {
                target.OnReceiveArenaInfo();
            }
        }
    }
}
