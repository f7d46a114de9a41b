namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// What PhotonClient tells the PvP and arena screens about the service and the match.
    /// Register with PhotonClient.PhotonClientApi.AddCallbackTarget.
    /// </summary>
    public interface IPvPCallbacks
    {
        /// <summary>
        /// The opponent asks for a rematch; the level to play is already in PlayerData.Battle.
        /// </summary>
        void OnBattleReplay();

        /// <summary>
        /// New live numbers of the opponent are in Opponent.PvPInfo.
        /// </summary>
        void OnBattleUpdatedData();

        /// <summary>
        /// An invitation arrived; the inviter and the room are in Opponent.
        /// </summary>
        void OnBattleGotInvitation();

        void OnBattleCreatedRoomFailed(short returnCode, string message);

        /// <summary>
        /// Both players are in the room; the other one is in Opponent.
        /// </summary>
        void OnBattleJoinedRoom();

        /// <summary>
        /// The opponent's scene loading progress, 0 to 100.
        /// </summary>
        void OnBattleLoading(int percent);

        void OnConnected();

        /// <summary>
        /// The opponent's result is in Opponent (isWin, isDied, PvPInfo).
        /// </summary>
        void OnBattleFinished();

        /// <summary>
        /// Both players agreed to a rematch.
        /// </summary>
        void OnWillStartBattle();

        void OnPlayerLeftRoom();

        void OnBattleJoinedRoomFailed();

        void OnJoinedLobby();

        /// <summary>
        /// The opponent's arena ships and support item are in Opponent.
        /// </summary>
        void OnReceiveArenaInfo();
    }
}
