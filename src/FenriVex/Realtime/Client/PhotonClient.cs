/*
 * Wraps the Photon PUN networking client in an instance reached through the lazily created
 * PhotonClientApi property. It handles matchmaking, passes battle state between two players, and
 * forwards results to registered PvP and friends callback targets. Init registers this object for
 * Photon callbacks and starts three background threads: one moves incoming events from
 * EventDataQueue to UnityMainThreadDispatcher, one raises outgoing events queued in
 * EventMessageQueue, and one pings the server while in a room. The usual flow is connect, join the
 * lobby and publish player properties, then join a random or named room or create one. After that,
 * battle events move VELDANIAPlayer.PlayerData.Battle.state from 0 to 1 or 2 until a replay sets
 * it back to 0.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VELDANIA;
using VELDANIA.Common;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace FenriVex.Realtime.Client
{
    public class PhotonClient : IConnectionCallbacks, IInRoomCallbacks, IMatchmakingCallbacks, ILobbyCallbacks
    {
        /// <summary>
        /// The three worker threads started by Init. Each loops while its matching running flag
        /// below is true, and IsBackground lets the process exit while they are still running.
        /// </summary>
        private Thread EventDataDequeueThread;
        private Thread EventMessageDequeueThread;
        private Thread ConnectionThreadChecker;
        private bool _dequeueThreadRunning;
        private bool _eventMessageThreadRunning;
        private bool _connectionRunning;
        /// <summary>
        /// Stops replay event 115 from being handled or queued twice. It is set when the first 115
        /// arrives or when SendBattleReplay queues one. LeaveGameOnGameServer, OnCreatedRoom,
        /// SendBattleAcceptReplay and a received 131 confirmation clear it.
        /// </summary>
        private bool _replaySent;
        /// <summary>
        /// Fan-out lists of registered targets; AddCallbackTarget sorts each object into one or
        /// both lists by the interfaces it implements.
        /// </summary>
        internal PvPCallbacksContainer PvPCallbackTargets = new PvPCallbacksContainer();
        internal PvPFriendsContainer PvPFriendsTargets = new PvPFriendsContainer();
        /// <summary>
        /// Incoming events from the Photon receive callback wait here until
        /// DoEventDataDequeueThread hands them on; outgoing events wait in EventMessageQueue until
        /// DoEventMessageDequeueThread raises them.
        /// </summary>
        private Database.MQueue.ConcurrentQueue<EventData> EventDataQueue = new Database.MQueue.ConcurrentQueue<EventData>();
        private Database.MQueue.ConcurrentQueue<EventMessage> EventMessageQueue = new Database.MQueue.ConcurrentQueue<EventMessage>();

        private static PhotonClient _PhotonClientApi = null;
        /// <summary>
        /// Static lock that guards both queues and is also the monitor both dequeue threads wait
        /// on, so a Monitor.PulseAll after any enqueue wakes both threads and each checks its own
        /// queue.
        /// </summary>
        private static object _queueEventDataLock = new object();
        /// <summary>
        /// Numbers outgoing code-111 updates: SendBattleCustomDataPlayer posts the current value
        /// and then increments it, so the first update carries 1, the next 2, and so on.
        /// </summary>
        private static int seqNo = 1;
        /// <summary>
        /// Millisecond times from DateUtils.CurrentTimeMillis. The ping thread sets the send time
        /// and the code-249 operation response sets the received time, so comparing them shows
        /// whether a reply came back after the last ping.
        /// </summary>
        private static long connectionCheckTimeSend = 0L;
        private static long connectionCheckTimeGot = 0L;

        /// <summary>
        /// Protected, so outside code gets the instance through PhotonClientApi. Construction runs
        /// Init at once, which registers with PhotonNetwork and starts the worker threads.
        /// </summary>
        protected PhotonClient()
        {
            Init();
        }

        /// <summary>
        /// Logs only when VELDANIAPlayer.IS_TEST is true; the overload below does the same with a
        /// format string and arguments.
        /// </summary>
        public static void DebugReturn(string message)
        {
            if (VELDANIAPlayer.IS_TEST)
            {
                Debug.Log(message);
            }
        }

        public static void DebugReturn(string format, params object[] args)
        {
            if (VELDANIAPlayer.IS_TEST)
            {
                Debug.LogFormat(format, args);
            }
        }

        /// <summary>
        /// The first read creates the instance, which also runs Init and starts the threads; later
        /// reads return the same object.
        /// </summary>
        public static PhotonClient PhotonClientApi
        {
            get
            {
                if (_PhotonClientApi == null)
                {
                    _PhotonClientApi = new PhotonClient();
                }
                return _PhotonClientApi;
            }
        }

        /// <summary>
        /// An object implementing both IPvPCallbacks and IPvPFriends is added to both containers,
        /// and one implementing neither is ignored without error.
        /// </summary>
        public void AddCallbackTarget(object target)
        {
            IPvPCallbacks callbacks = target as IPvPCallbacks;
            if (callbacks != null)
            {
                PvPCallbackTargets.AddCallbackTarget(callbacks);
            }
            IPvPFriends friends = target as IPvPFriends;
            if (friends != null)
            {
                PvPFriendsTargets.AddCallbackTarget(friends);
            }
        }

        /// <summary>
        /// Mirrors AddCallbackTarget: the object is removed from each container whose interface it
        /// implements.
        /// </summary>
        public void RemoveCallbackTarget(object target)
        {
            IPvPCallbacks callbacks = target as IPvPCallbacks;
            if (callbacks != null)
            {
                PvPCallbackTargets.RemoveCallbackTarget(callbacks);
            }
            IPvPFriends friends = target as IPvPFriends;
            if (friends != null)
            {
                PvPFriendsTargets.RemoveCallbackTarget(friends);
            }
        }

        /// <summary>
        /// Must run before Connect, because it subscribes this object to connection, room,
        /// matchmaking and lobby callbacks and to raw events and operation responses. Nick and user
        /// id are read from VELDANIAPlayer.PlayerData at this moment, and AuthValues gets the same
        /// user id. Each call subscribes again and starts three more threads.
        /// </summary>
        public void Init()
        {
            PhotonNetwork.NetworkingClient.AddCallbackTarget(this);
            PhotonNetwork.NetworkingClient.EventReceived += NetworkingClient_EventReceived;
            PhotonNetwork.NetworkingClient.OpResponseReceived += NetworkingClient_OpResponseReceived;
            PhotonNetwork.NetworkingClient.AppId = "Master";
            PhotonNetwork.NetworkingClient.AppVersion = "2.5";
            PhotonNetwork.NetworkingClient.NickName = VELDANIAPlayer.PlayerData.Nick;
            PhotonNetwork.NetworkingClient.UserId = VELDANIAPlayer.PlayerData.PlayerId;
            PhotonNetwork.NetworkingClient.EnableLobbyStatistics = true;
            PhotonNetwork.AuthValues.UserId = VELDANIAPlayer.PlayerData.PlayerId;
            PhotonNetwork.NetworkingClient.MasterServerAddress = "photon.example:5055";
            Debug.LogFormat("Connect as {0} with ID = {1}", VELDANIAPlayer.PlayerData.Nick, VELDANIAPlayer.PlayerData.PlayerId);

            // Each running flag is set before its thread starts, so the loop condition is already
            // true on the thread's first check.
            _dequeueThreadRunning = true;
            EventDataDequeueThread = new Thread(DoEventDataDequeueThread);
            EventDataDequeueThread.IsBackground = true;
            EventDataDequeueThread.Start();

            _eventMessageThreadRunning = true;
            EventMessageDequeueThread = new Thread(DoEventMessageDequeueThread);
            EventMessageDequeueThread.IsBackground = true;
            EventMessageDequeueThread.Start();

            _connectionRunning = true;
            ConnectionThreadChecker = new Thread(DoConnectionThreadChecker);
            ConnectionThreadChecker.IsBackground = true;
            ConnectionThreadChecker.Start();
        }

        /// <summary>
        /// Every 8 seconds, while connected and in a room, sends raw operation 249 with a one-entry
        /// parameter table. After the sleep it checks whether a response time newer than the send
        /// time was recorded.
        /// </summary>
        private void DoConnectionThreadChecker(object obj)
        {
            while (_connectionRunning)
            {
                if (IsConnected && PhotonNetwork.InRoom)
                {
                    Dictionary<byte, object> pingParameters = new Dictionary<byte, object>();
                    pingParameters[(byte)100] = 1;
                    // The send time is stamped before the operation goes out, so a fast response
                    // can never be recorded as older than its own request.
                    connectionCheckTimeSend = DateUtils.CurrentTimeMillis();
                    PhotonNetwork.NetworkingClient.LoadBalancingPeer.SendOperation((byte)249, pingParameters, new SendOptions { Reliability = true });
                }
                Thread.Sleep(8000);
                // Example: a ping sent at 10000 ms and answered at 10040 ms gives 40, so nothing
                // happens. With no answer, the older received time minus 10000 is negative, so
                // both times reset to 0 and friends targets hear OnConnectionNetwork(false). After
                // a reset, or outside a room, both stay equal and the difference is 0, so nothing
                // is reported.
                if (connectionCheckTimeGot - connectionCheckTimeSend < 0L)
                {
                    connectionCheckTimeSend = 0L;
                    connectionCheckTimeGot = 0L;
                    Debug.Log("Connection lost...");
                    // The callback is posted through UnityMainThreadDispatcher rather than called
                    // from this worker thread.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        PvPFriendsTargets.OnConnectionNetwork(false);
                    });
                }
            }
        }

        /// <summary>
        /// Connect and Reconnect do nothing when already connected; ReconnectAndRejoin below calls
        /// PUN without that check.
        /// </summary>
        public void Connect()
        {
            if (!IsConnected)
            {
                PhotonNetwork.NetworkingClient.Connect();
            }
        }

        public void Reconnect()
        {
            if (!IsConnected)
            {
                PhotonNetwork.Reconnect();
            }
        }

        public void ReconnectAndRejoin()
        {
            PhotonNetwork.ReconnectAndRejoin();
        }

        private void NetworkingClient_OpResponseReceived(OperationResponse operationResponse)
        {
            DebugReturn("NetworkingClient_OpResponseReceived code = {0} - {1}", operationResponse.OperationCode, operationResponse);
            // Responses with a nonzero ReturnCode are dropped here, so a failed operation reaches
            // none of the cases below.
            if (operationResponse.ReturnCode != 0)
            {
                return;
            }
            switch (operationResponse.OperationCode)
            {
                case 222:
                    HandleOpResponseByFindFriends(operationResponse);
                    break;
                case 221:
                    HandleOpResponseByLobbyStats(operationResponse);
                    break;
                case 227:
                    break;
                case 252:
                    break;
                case 191:
                    DebugReturn("Sent broad cast event to current Lobby");
                    break;
                // Answer to the ping from DoConnectionThreadChecker; stamping
                // connectionCheckTimeGot is what keeps the checker from reporting a lost
                // connection.
                case 249:
                    Debug.Log("it's PING response");
                    connectionCheckTimeGot = DateUtils.CurrentTimeMillis();
                    break;
            }
        }

        private void HandleOpResponseByFindFriends(OperationResponse operationResponse)
        {
        }

        private void HandleOpResponseByLobbyStats(OperationResponse operationResponse)
        {
        }

        /// <summary>
        /// Runs on whatever thread Photon delivers events on. It only enqueues under the shared
        /// lock and pulses, and DoEventDataDequeueThread does the handling.
        /// </summary>
        private void NetworkingClient_EventReceived(EventData eventData)
        {
            lock (_queueEventDataLock)
            {
                EventDataQueue.Enqueue(eventData);
                Monitor.PulseAll(_queueEventDataLock);
                DebugReturn("EventDataQueue.Enqueue(eventData) code = {0}", eventData.Code);
            }
        }

        /// <summary>
        /// Waits on the shared monitor while its queue is empty. A pulse meant for EventDataQueue
        /// can wake this thread with nothing to send; TryDequeue then fails and the loop waits
        /// again. RaiseEvent runs while the lock is held, so producers block until it returns.
        /// </summary>
        private void DoEventMessageDequeueThread()
        {
            while (_eventMessageThreadRunning)
            {
                lock (_queueEventDataLock)
                {
                    if (EventMessageQueue.Count == 0)
                    {
                        Monitor.Wait(_queueEventDataLock);
                    }
                    EventMessage message = null;
                    if (!EventMessageQueue.TryDequeue(out message))
                    {
                        DebugReturn("No Event Message FOUND");
                        continue;
                    }
                    Debug.Log("send event message: " + message.eventCode);
                    PhotonNetwork.RaiseEvent(message.eventCode, message.eventContent, message.raiseEventOptions, message.sendOptions);
                }
            }
        }

        /// <summary>
        /// Same wait pattern as the message thread. Each dequeued event is wrapped in a closure and
        /// posted to UnityMainThreadDispatcher in queue order, and the dispatcher later calls
        /// HandleEventDataOnMainThread with it.
        /// </summary>
        private void DoEventDataDequeueThread()
        {
            while (_dequeueThreadRunning)
            {
                lock (_queueEventDataLock)
                {
                    if (EventDataQueue.Count == 0)
                    {
                        Monitor.Wait(_queueEventDataLock);
                    }
                    EventData eventData = null;
                    if (!EventDataQueue.TryDequeue(out eventData))
                    {
                        DebugReturn("No Event Data FOUND");
                        continue;
                    }
                    DebugReturn("DoEventDataDequeueThread got event data code = {0}", eventData.Code);
                    if (eventData != null)
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            HandleEventDataOnMainThread(eventData);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches by event code; 253, 255 and any unlisted code are ignored. 125 and 130 both
        /// parse the finish results, but only 125 fires OnBattleFinished inside the parser. For
        /// 130, state is set to 2 and OnBattleFinished is fired here, so each path fires it once.
        /// Code 115 is handled only while _replaySent is false.
        /// </summary>
        private void HandleEventDataOnMainThread(EventData eventData)
        {
            switch (eventData.Code)
            {
                case 253:
                    break;
                case 255:
                    break;
                case 120:
                    HandleEventLoadingReceived(eventData);
                    break;
                case 111:
                    HandleEventDataReceived(eventData);
                    break;
                case 101:
                    HandleEventLevelPvPReceived(eventData);
                    break;
                case 119:
                    HandleEventArenaInfoRecieved(eventData);
                    break;
                case 125:
                    Debug.Log("Got battle finished event...");
                    HandleEventPvPBattleFinished(eventData);
                    break;
                case 130:
                    Debug.Log("Got battle finished confirmation event...");
                    HandleEventPvPBattleFinished(eventData);
                    VELDANIAPlayer.PlayerData.Battle.state = 2;
                    PvPCallbackTargets.OnBattleFinished();
                    break;
                case 115:
                    if (!_replaySent)
                    {
                        _replaySent = true;
                        HandleEventPlayerReplay(eventData);
                    }
                    break;
                case 131:
                    HandleEventPlayerReplayConfirmation(eventData);
                    break;
                case 192:
                    HandleGameBroadCastEvent(eventData);
                    break;
            }
        }

        /// <summary>
        /// Iterator for use as a Unity coroutine: it yields a 0.1-second WaitForSeconds and then
        /// runs the action once.
        /// </summary>
        private IEnumerator<object> DoDelay_HandleEventPvPBattleFinished(Action action)
        {
            yield return new WaitForSeconds(0.1f);
            action.Invoke();
        }

        /// <summary>
        /// Copies health, booster, score, gold and destroy percent from keys 6 to 10 into
        /// player.PvPInfo, parsing each value's text as an int, so non-numeric text throws
        /// FormatException. When key 25 is present it acts as an order guard. For example, with a
        /// stored seqNo of 7, an incoming 5 returns false and changes nothing, while 7 or 8 is
        /// accepted and stored. Without key 25 the data is always applied.
        /// </summary>
        private bool _parseDataPlayer(VELDANIAPlayer player, ExitGames.Client.Photon.Hashtable data)
        {
            if (data.ContainsKey((byte)25))
            {
                int sequenceNumber = int.Parse(data[(byte)25].ToString());
                if (player.PvPInfo.seqNo > sequenceNumber)
                {
                    return false;
                }
                player.PvPInfo.seqNo = sequenceNumber;
            }
            player.PvPInfo.health = int.Parse(data[(byte)6].ToString());
            player.PvPInfo.booster = int.Parse(data[(byte)7].ToString());
            player.PvPInfo.score = int.Parse(data[(byte)8].ToString());
            player.PvPInfo.destroyEnemyPercent = int.Parse(data[(byte)10].ToString());
            player.PvPInfo.gold = int.Parse(data[(byte)9].ToString());
            return true;
        }

        /// <summary>
        /// Entry 20 of the key-245 dictionary holds the sender's own figures, as
        /// _SendBattleFinished packs them, so they land in VELDANIAPlayer.Opponent. The sequence
        /// check in _parseDataPlayer can reject the stats, but isDied and isWin are written either
        /// way.
        /// </summary>
        private void HandleEventPvPBattleFinished(EventData eventData)
        {
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                Dictionary<byte, ExitGames.Client.Photon.Hashtable> results = content as Dictionary<byte, ExitGames.Client.Photon.Hashtable>;
                ExitGames.Client.Photon.Hashtable senderData = results[(byte)20];
                ExitGames.Client.Photon.Hashtable receiverData = results[(byte)22];
                _parseDataPlayer(VELDANIAPlayer.Opponent, senderData);
                VELDANIAPlayer.Opponent.isDied = (int)senderData[(byte)18];
                VELDANIAPlayer.Opponent.isWin = (int)senderData[(byte)19];
                if (eventData.Code == 125)
                {
                    PvPCallbackTargets.OnBattleFinished();
                }
            }
        }

        /// <summary>
        /// When key 17 is present, writes the level and difficulty from keys 17 and 21 into both
        /// the local and opponent Battle records; without key 17 the event changes nothing.
        /// </summary>
        private void HandleEventLevelPvPReceived(EventData eventData)
        {
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                if (data.ContainsKey((byte)17))
                {
                    int level = (int)data[(byte)17];
                    int levelDifficult = (int)data[(byte)21];
                    VELDANIAPlayer.PlayerData.Battle.level = level;
                    VELDANIAPlayer.PlayerData.Battle.levelDifficult = levelDifficult;
                    VELDANIAPlayer.Opponent.Battle.level = level;
                    VELDANIAPlayer.Opponent.Battle.levelDifficult = levelDifficult;
                }
            }
        }

        /// <summary>
        /// Turns a broadcast room invitation into opponent data; the byte keys read here are the
        /// ones SendBroadCastInvitationEvent packs.
        /// </summary>
        private void HandleGameBroadCastEvent(EventData eventData)
        {
            Debug.LogFormat("HandleGameBroadCastEvent");
            // Once an invitation is held, later broadcasts are ignored until OnJoinedRoom clears
            // GotInvite.
            if (VELDANIAPlayer.PlayerData.GotInvite)
            {
                return;
            }
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                if (data.ContainsKey((byte)3))
                {
                    ExitGames.Client.Photon.Hashtable roomProperties = data[(byte)15] as ExitGames.Client.Photon.Hashtable;
                    string[] expectedUsers = data[(byte)247] as string[];
                    string fromPlayerId = data[(byte)3].ToString();
                    string fromPlayerName = data[(byte)2].ToString();
                    string roomName = data[(byte)14].ToString();
                    // Room values go through ToString and int.Parse, so any value whose text is an
                    // integer is accepted, and anything else throws FormatException.
                    int gameType = int.Parse(roomProperties["game"].ToString());
                    int betGems = int.Parse(roomProperties["gems"].ToString());
                    int betGolds = int.Parse(roomProperties["golds"].ToString());
                    int arenaIndex = int.Parse(roomProperties["arena_index"].ToString());
                    int arenaLevel = int.Parse(roomProperties["arena_level"].ToString());
                    int avatarId = int.Parse(data[(byte)24].ToString());
                    string avatarUrl = data[(byte)23].ToString();
                    Debug.LogFormat("PlayerNameId = {0}, fromPlayerName =  {1}, bet_gems = {2}, bet golds = {3} ", fromPlayerId, fromPlayerName, betGems, betGolds);
                    bool isRevenge = false;
                    // Invitations whose sender id equals the local user id are skipped.
                    if (!fromPlayerId.Equals(PhotonNetwork.LocalPlayer.UserId))
                    {
                        // A non-empty expected-user list marks a targeted room. Only the first
                        // listed user accepts it, with isRevenge true, and everyone else returns.
                        // A null or empty list is an open invitation with isRevenge false.
                        if (expectedUsers != null && expectedUsers.Length > 0)
                        {
                            isRevenge = expectedUsers[0].Equals(PhotonNetwork.LocalPlayer.UserId);
                            if (!isRevenge)
                            {
                                return;
                            }
                        }
                        VELDANIAPlayer.Opponent.PlayerId = fromPlayerId;
                        VELDANIAPlayer.Opponent.Nick = fromPlayerName;
                        VELDANIAPlayer.Opponent.AvatarId = avatarId;
                        VELDANIAPlayer.Opponent.AvatarUrl = avatarUrl;
                        VELDANIAPlayer.Opponent.Battle.Room = roomName;
                        VELDANIAPlayer.Opponent.Battle.gameType = gameType;
                        VELDANIAPlayer.Opponent.Battle.gems = betGems;
                        VELDANIAPlayer.Opponent.Battle.golds = betGolds;
                        VELDANIAPlayer.Opponent.Battle.arena_index = arenaIndex;
                        VELDANIAPlayer.Opponent.Battle.arena_level = arenaLevel;
                        VELDANIAPlayer.PlayerData.GotInvite = true;
                        VELDANIAPlayer.Opponent.IsRevenge = isRevenge;
                        // Opponent data and GotInvite are set for every game type, but the
                        // callback fires only up to 103. For example, 101 notifies targets, while
                        // 104 marks the invitation held without any notification.
                        if (gameType <= 103)
                        {
                            PvPCallbackTargets.OnBattleGotInvitation();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Code 131 means the other side accepted a replay. Local state goes back to 0 and
        /// _replaySent is cleared, matching what SendBattleAcceptReplay does on the accepting side.
        /// </summary>
        private void HandleEventPlayerReplayConfirmation(EventData eventData)
        {
            VELDANIAPlayer.PlayerData.Battle.state = 0;
            _replaySent = false;
            PvPCallbackTargets.OnWillStartBattle();
        }

        /// <summary>
        /// When key 17 is present, stores level, difficulty and boss id from keys 17, 21 and 29 in
        /// both Battle records. OnBattleReplay is then called whether or not the data was applied.
        /// </summary>
        private void HandleEventPlayerReplay(EventData eventData)
        {
            Debug.Log("SendBattleReplay 222222222222");
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                if (data.ContainsKey((byte)17))
                {
                    int level = (int)data[(byte)17];
                    int levelDifficult = (int)data[(byte)21];
                    int bossId = (int)data[(byte)29];
                    VELDANIAPlayer.PlayerData.Battle.level = level;
                    VELDANIAPlayer.PlayerData.Battle.levelDifficult = levelDifficult;
                    VELDANIAPlayer.PlayerData.Battle.arenaBossID = bossId;
                    VELDANIAPlayer.Opponent.Battle.level = level;
                    VELDANIAPlayer.Opponent.Battle.levelDifficult = levelDifficult;
                    VELDANIAPlayer.Opponent.Battle.arenaBossID = bossId;
                }
            }
            PvPCallbackTargets.OnBattleReplay();
        }

        /// <summary>
        /// Parses the percentage at key 16 from its text and passes it straight to OnBattleLoading.
        /// </summary>
        private void HandleEventLoadingReceived(EventData eventData)
        {
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                int loadingPercent = int.Parse(data[(byte)16].ToString());
                PvPCallbackTargets.OnBattleLoading(loadingPercent);
            }
        }

        /// <summary>
        /// Key 28 is the gate: without it nothing is applied and OnReceiveArenaInfo is not called.
        /// Values are unboxed directly with (int), so they must arrive as int.
        /// </summary>
        private void HandleEventArenaInfoRecieved(EventData eventData)
        {
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                if (data.ContainsKey((byte)28))
                {
                    int mainShip = (int)data[(byte)4];
                    int tinyShip = (int)data[(byte)5];
                    int supportItem = (int)data[(byte)28];
                    VELDANIAPlayer.Opponent.MainShip = mainShip;
                    VELDANIAPlayer.Opponent.TinyShip = tinyShip;
                    VELDANIAPlayer.Opponent.Battle.arena_supportitem = supportItem;
                    PvPCallbackTargets.OnReceiveArenaInfo();
                }
            }
        }

        /// <summary>
        /// Live opponent updates apply only while local state is 0, so they are dropped once a
        /// finish has been sent or received. OnBattleUpdatedData fires only when _parseDataPlayer
        /// accepted the data, so a stale sequence number produces no callback.
        /// </summary>
        private void HandleEventDataReceived(EventData eventData)
        {
            if (VELDANIAPlayer.PlayerData.Battle.state != 0)
            {
                return;
            }
            Dictionary<byte, object> parameters = eventData.Parameters;
            object content;
            if (parameters.TryGetValue((byte)245, out content))
            {
                ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
                VELDANIAPlayer opponent = VELDANIAPlayer.Opponent;
                bool updated = _parseDataPlayer(opponent, data);
                if (updated)
                {
                    PvPCallbackTargets.OnBattleUpdatedData();
                }
            }
        }

        private void NetworkingClient_StateChanged(ClientState prevState, ClientState currentState)
        {
            Debug.LogFormat("StateChanged prevState {0} - {1}", prevState, currentState);
        }

        /// <summary>
        /// Read from PhotonNetwork on each access, so two reads can differ while the connection
        /// changes.
        /// </summary>
        public static bool IsConnected
        {
            get { return PhotonNetwork.NetworkingClient.IsConnected; }
        }

        public static bool IsMasterClient
        {
            get { return PhotonNetwork.IsMasterClient; }
        }

        /// <summary>
        /// Searches for a random room with the local battle filters; if none matches,
        /// OnJoinRandomFailed creates one with the same properties.
        /// </summary>
        public void QuickBattle()
        {
            JoinGameOnGameServer(null);
        }

        public void OnConnected()
        {
            DebugReturn("OnConnected");
        }

        /// <summary>
        /// After reaching the master server the client joins the lobby, which leads to
        /// OnJoinedLobby publishing the player properties.
        /// </summary>
        public void OnConnectedToMaster()
        {
            DebugReturn("OnConnectedToMaster");
            PvPCallbackTargets.OnConnected();
            PhotonNetwork.JoinLobby();
        }

        /// <summary>
        /// Republishes battle and appearance properties without "nick"; room scans parse only
        /// players carrying "nick", which SetPlayerProperty sets on joining the lobby.
        /// </summary>
        public void UpdateLocalPlayer()
        {
            ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
            properties.Add("level", VELDANIAPlayer.PlayerData.Battle.level);
            properties.Add("level_dif", VELDANIAPlayer.PlayerData.Battle.levelDifficult);
            properties.Add("boss_id", VELDANIAPlayer.PlayerData.Battle.arenaBossID);
            properties.Add("avatar_id", VELDANIAPlayer.PlayerData.AvatarId);
            properties.Add("avatar_url", VELDANIAPlayer.PlayerData.AvatarUrl);
            properties.Add("main_ship", VELDANIAPlayer.PlayerData.MainShip);
            properties.Add("tiny_ship", VELDANIAPlayer.PlayerData.TinyShip);
            PhotonNetwork.LocalPlayer.SetCustomProperties(properties, null, null);
        }

        /// <summary>
        /// Sets play to 1 on the current room. Rooms are created with play 0 and random joins
        /// require play 0, so after this call the room no longer matches QuickBattle searches.
        /// Outside a room nothing is sent.
        /// </summary>
        public void UpdateGameProperties()
        {
            ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
            properties["play"] = 1;
            if (PhotonNetwork.InRoom)
            {
                PhotonNetwork.CurrentRoom.SetCustomProperties(properties, null, null);
            }
        }

        /// <summary>
        /// Publishes local properties first, then creates a server-named room. Its lobby-visible
        /// properties are the ones JoinGameOnGameServer filters on, plus play, so random joiners
        /// with the same settings can find it.
        /// </summary>
        public void CreateGameOnGameServer(string oppId = null)
        {
            DebugReturn("creating a Room");
            UpdateLocalPlayer();
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.IsVisible = true;
            roomOptions.IsOpen = true;
            roomOptions.MaxPlayers = VELDANIAPlayer.PlayerData.Battle.maxPlayers;
            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            roomOptions.CustomRoomProperties.Add("game", VELDANIAPlayer.PlayerData.Battle.gameType);
            roomOptions.CustomRoomProperties.Add("golds", VELDANIAPlayer.PlayerData.Battle.golds);
            roomOptions.CustomRoomProperties.Add("gems", VELDANIAPlayer.PlayerData.Battle.gems);
            roomOptions.CustomRoomProperties.Add("arena_index", VELDANIAPlayer.PlayerData.Battle.arena_index);
            roomOptions.CustomRoomProperties.Add("arena_level", VELDANIAPlayer.PlayerData.Battle.arena_level);
            roomOptions.CustomRoomProperties.Add("p_type", 1);
            roomOptions.CustomRoomProperties.Add("play", 0);
            roomOptions.CustomRoomProperties.Add("passwd", "?");
            VELDANIAPlayer.Opponent.Battle.Clone(VELDANIAPlayer.PlayerData.Battle);
            roomOptions.CustomRoomPropertiesForLobby = new string[] { "game", "golds", "gems", "play", "arena_index", "arena_level" };
            roomOptions.PublishUserId = true;
            // With an opponent id, the room is hidden from the lobby and that id is passed as the
            // only expected user. The invitation broadcast then carries that list, and
            // HandleGameBroadCastEvent uses it to let only that user accept.
            if (oppId != null)
            {
                roomOptions.IsVisible = false;
                PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default, new string[] { oppId });
            }
            else
            {
                PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default, null);
            }
        }

        /// <summary>
        /// Clears _replaySent even when not in a room, then leaves passing true for PUN's
        /// becomeInactive flag.
        /// </summary>
        public void LeaveGameOnGameServer()
        {
            _replaySent = false;
            if (PhotonNetwork.InRoom)
            {
                DebugReturn("xxx LeaveGameOnGameServer");
                PhotonNetwork.LeaveRoom(true);
            }
        }

        /// <summary>
        /// A named join goes straight to that room. A null name searches for rooms whose game, bets
        /// and arena match the local Battle with play 0 and whose max player count equals the local
        /// maxPlayers.
        /// </summary>
        public void JoinGameOnGameServer(string roomName = null)
        {
            if (roomName != null)
            {
                DebugReturn("join Room: {0}", roomName);
                PhotonNetwork.JoinRoom(roomName, null);
            }
            else
            {
                DebugReturn("join random Room");
                ExitGames.Client.Photon.Hashtable expectedProperties = new ExitGames.Client.Photon.Hashtable();
                expectedProperties.Add("game", VELDANIAPlayer.PlayerData.Battle.gameType);
                expectedProperties.Add("golds", VELDANIAPlayer.PlayerData.Battle.golds);
                expectedProperties.Add("gems", VELDANIAPlayer.PlayerData.Battle.gems);
                expectedProperties.Add("arena_index", VELDANIAPlayer.PlayerData.Battle.arena_index);
                expectedProperties.Add("arena_level", VELDANIAPlayer.PlayerData.Battle.arena_level);
                expectedProperties.Add("play", 0);
                PhotonNetwork.JoinRandomRoom(expectedProperties, VELDANIAPlayer.PlayerData.Battle.maxPlayers);
            }
        }

        public void OnDisconnected(DisconnectCause cause)
        {
            DebugReturn("OnDisconnected");
        }

        public void OnRegionListReceived(RegionHandler regionHandler)
        {
            DebugReturn("OnRegionListReceived");
        }

        public void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
            DebugReturn("11111111111111 OnCustomAuthenticationResponse");
        }

        public void OnCustomAuthenticationFailed(string debugMessage)
        {
            DebugReturn("11111111111 OnCustomAuthenticationFailed");
        }

        /// <summary>
        /// Runs on existing members when someone joins. It marks the room as playing, then takes
        /// the first other player carrying "nick" as the opponent and notifies targets once.
        /// Players without "nick" are skipped, and if none qualifies no callback fires.
        /// </summary>
        public void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
        {
            UpdateGameProperties();
            DebugReturn("OnPlayerEnteredRoom {0} - {1}", newPlayer.NickName, newPlayer.UserId);
            foreach (Photon.Realtime.Player roomPlayer in PhotonNetwork.PlayerList)
            {
                if (roomPlayer.CustomProperties.ContainsKey("nick"))
                {
                    VELDANIAPlayer parsedPlayer = ParsePlayerProperties(roomPlayer.CustomProperties);
                    parsedPlayer.PlayerId = roomPlayer.UserId;
                    if (!roomPlayer.UserId.Equals(PhotonNetwork.LocalPlayer.UserId))
                    {
                        VELDANIAPlayer.Opponent.Clone(parsedPlayer);
                        DebugReturn("OnBattleJoinedRoom   2222222222");
                        PvPCallbackTargets.OnBattleJoinedRoom();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new player using direct casts, so nick and avatar_url must be strings and the
        /// other six keys ints, or the cast throws. PlayerId is not set here; callers fill it from
        /// the Photon player.
        /// </summary>
        public static VELDANIAPlayer ParsePlayerProperties(ExitGames.Client.Photon.Hashtable customProperties)
        {
            VELDANIAPlayer player = new VELDANIAPlayer();
            player.Nick = (string)customProperties["nick"];
            player.AvatarUrl = (string)customProperties["avatar_url"];
            player.AvatarId = (int)customProperties["avatar_id"];
            player.MainShip = (int)customProperties["main_ship"];
            player.TinyShip = (int)customProperties["tiny_ship"];
            player.Battle.level = (int)customProperties["level"];
            player.Battle.levelDifficult = (int)customProperties["level_dif"];
            player.Battle.arenaBossID = (int)customProperties["boss_id"];
            DebugReturn("Player Info {0} - {1} - {2} - {3} - {4}", player.Nick, player.AvatarUrl, player.AvatarId, player.MainShip, player.TinyShip);
            return player;
        }

        /// <summary>
        /// Notifies targets for every player who leaves, without checking which player it was.
        /// </summary>
        public void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
        {
            PvPCallbackTargets.OnPlayerLeftRoom();
        }

        public void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
            DebugReturn("OnRoomPropertiesUpdate {0}", propertiesThatChanged);
        }

        public void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps)
        {
        }

        public void OnMasterClientSwitched(Photon.Realtime.Player newMasterClient)
        {
        }

        /// <summary>
        /// Results requested through FindFriends arrive here and go unchanged to the friends
        /// targets.
        /// </summary>
        public void OnFriendListUpdate(List<FriendInfo> friendList)
        {
            DebugReturn("OnFriendListUpdate");
            PvPFriendsTargets.OnFriendListUpdate(friendList);
        }

        /// <summary>
        /// Clears the replay guard for the new room and broadcasts the invitation right away, so it
        /// carries this room's name, properties and expected users.
        /// </summary>
        public void OnCreatedRoom()
        {
            DebugReturn("OnCreatedRoom");
            _replaySent = false;
            SendBroadCastInvitationEvent();
        }

        public void OnCreateRoomFailed(short returnCode, string message)
        {
            PvPCallbackTargets.OnBattleCreatedRoomFailed(returnCode, message);
        }

        /// <summary>
        /// Clears GotInvite so new invitations are accepted again. The master client is labelled
        /// blue and others red; SendBattlePlayerDied later sends this team value. The first other
        /// player with "nick" becomes the opponent. The local Battle then takes that player's
        /// level, difficulty and boss plus the room's game, bet and arena values, so a joiner
        /// adopts the creator's settings. These room values must be ints.
        /// </summary>
        public void OnJoinedRoom()
        {
            VELDANIAPlayer.PlayerData.GotInvite = false;
            DebugReturn("OnJoinedRoom");
            ExitGames.Client.Photon.Hashtable teamProperties = new ExitGames.Client.Photon.Hashtable();
            if (PhotonNetwork.IsMasterClient)
            {
                teamProperties.Add("team", "blue");
            }
            else
            {
                teamProperties.Add("team", "red");
            }
            PhotonNetwork.LocalPlayer.SetCustomProperties(teamProperties, null, null);
            foreach (Photon.Realtime.Player roomPlayer in PhotonNetwork.PlayerList)
            {
                if (roomPlayer.CustomProperties.ContainsKey("nick"))
                {
                    VELDANIAPlayer parsedPlayer = ParsePlayerProperties(roomPlayer.CustomProperties);
                    parsedPlayer.PlayerId = roomPlayer.UserId;
                    if (!roomPlayer.UserId.Equals(PhotonNetwork.LocalPlayer.UserId))
                    {
                        ExitGames.Client.Photon.Hashtable roomProperties = PhotonNetwork.CurrentRoom.CustomProperties;
                        VELDANIAPlayer.PlayerData.Battle.level = parsedPlayer.Battle.level;
                        VELDANIAPlayer.PlayerData.Battle.levelDifficult = parsedPlayer.Battle.levelDifficult;
                        VELDANIAPlayer.PlayerData.Battle.arenaBossID = parsedPlayer.Battle.arenaBossID;
                        VELDANIAPlayer.Opponent.Clone(parsedPlayer);
                        VELDANIAPlayer.Opponent.Battle.gameType = (int)roomProperties["game"];
                        VELDANIAPlayer.Opponent.Battle.golds = (int)roomProperties["golds"];
                        VELDANIAPlayer.Opponent.Battle.gems = (int)roomProperties["gems"];
                        VELDANIAPlayer.Opponent.Battle.arena_index = (int)roomProperties["arena_index"];
                        VELDANIAPlayer.Opponent.Battle.arena_level = (int)roomProperties["arena_level"];
                        VELDANIAPlayer.PlayerData.Battle.gameType = (int)roomProperties["game"];
                        VELDANIAPlayer.PlayerData.Battle.golds = (int)roomProperties["golds"];
                        VELDANIAPlayer.PlayerData.Battle.gems = (int)roomProperties["gems"];
                        VELDANIAPlayer.PlayerData.Battle.arena_index = (int)roomProperties["arena_index"];
                        VELDANIAPlayer.PlayerData.Battle.arena_level = (int)roomProperties["arena_level"];
                        DebugReturn("OnBattleJoinedRoom   1111111111111");
                        PvPCallbackTargets.OnBattleJoinedRoom();
                        break;
                    }
                }
            }
        }

        public void OnJoinRoomFailed(short returnCode, string message)
        {
            Debug.Log("________OnJoinRoomFailed________" + message);
            PvPCallbackTargets.OnBattleJoinedRoomFailed();
        }

        /// <summary>
        /// A failed random join falls back to creating a room with the same settings, so
        /// QuickBattle ends either joined or hosting.
        /// </summary>
        public void OnJoinRandomFailed(short returnCode, string message)
        {
            DebugReturn("OnJoinRandomFailed");
            CreateGameOnGameServer(null);
        }

        public void OnLeftRoom()
        {
        }

        /// <summary>
        /// Sends code 115 with level, difficulty and boss id. With the queue enabled, _replaySent
        /// blocks a second request until it is cleared, and the pulse happens even when nothing was
        /// queued. Without the queue each call raises the event directly and leaves _replaySent
        /// unchanged.
        /// </summary>
        public void SendBattleReplay()
        {
            Debug.Log("SendBattleReplay 1111111111111");
            int level = VELDANIAPlayer.PlayerData.Battle.level;
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PvPLevel, level);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PvPLevelDifficult, VELDANIAPlayer.PlayerData.Battle.levelDifficult);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.ArenaBossId, VELDANIAPlayer.PlayerData.Battle.arenaBossID);
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    if (!_replaySent)
                    {
                        _replaySent = true;
                        EventMessageQueue.Enqueue(new EventMessage((byte)115, content, new RaiseEventOptions(), new SendOptions { Reliability = true }));
                    }
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent((byte)115, content, new RaiseEventOptions(), new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Sends the local stats and the team label set in OnJoinedRoom as code 113 to
        /// ReceiverGroup.All, so the sending client receives the event too.
        /// </summary>
        public void SendBattlePlayerDied()
        {
            int health = VELDANIAPlayer.PlayerData.PvPInfo.health;
            int booster = VELDANIAPlayer.PlayerData.PvPInfo.booster;
            int score = VELDANIAPlayer.PlayerData.PvPInfo.score;
            int destroyEnemyPercent = VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent;
            int gold = VELDANIAPlayer.PlayerData.PvPInfo.gold;
            object team = PhotonNetwork.LocalPlayer.CustomProperties["team"];
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerTeamDied, team);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerHealth, health);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerBooster, booster);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerScore, score);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerGold, gold);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDestroyEnemy, destroyEnemyPercent);
            RaiseEventOptions raiseEventOptions;
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    raiseEventOptions = new RaiseEventOptions();
                    raiseEventOptions.Receivers = ReceiverGroup.All;
                    EventMessageQueue.Enqueue(new EventMessage((byte)113, content, raiseEventOptions, new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                raiseEventOptions = new RaiseEventOptions();
                raiseEventOptions.Receivers = ReceiverGroup.All;
                PhotonNetwork.RaiseEvent((byte)113, content, raiseEventOptions, new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Sends ship choices and the support item as code 119 to other players only; receivers
        /// apply them in HandleEventArenaInfoRecieved.
        /// </summary>
        public void SendInfoArena()
        {
            int mainShip = VELDANIAPlayer.PlayerData.MainShip;
            int tinyShip = VELDANIAPlayer.PlayerData.TinyShip;
            int supportItem = VELDANIAPlayer.PlayerData.Battle.arena_supportitem;
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerMainShip, mainShip);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerTinyShip, tinyShip);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.SupportItem, supportItem);
            RaiseEventOptions raiseEventOptions;
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    raiseEventOptions = new RaiseEventOptions();
                    raiseEventOptions.Receivers = ReceiverGroup.Others;
                    EventMessageQueue.Enqueue(new EventMessage((byte)119, content, raiseEventOptions, new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                raiseEventOptions = new RaiseEventOptions();
                raiseEventOptions.Receivers = ReceiverGroup.Others;
                PhotonNetwork.RaiseEvent((byte)119, content, raiseEventOptions, new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Uses default RaiseEventOptions, which in PUN address the other players; receivers pass
        /// the percentage to OnBattleLoading.
        /// </summary>
        public void SendBattleLoadingInfo(int loadingPercent)
        {
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerLoading, loadingPercent);
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    EventMessageQueue.Enqueue(new EventMessage((byte)120, content, new RaiseEventOptions(), new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent((byte)120, content, new RaiseEventOptions(), new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Acts only from state 0. It moves state to 2 and sends the finish results as code 130,
        /// which receivers treat as a confirmation and also set to state 2.
        /// </summary>
        public void SendBattleFinishedConfirmation(object dict = null)
        {
            if (VELDANIAPlayer.PlayerData.Battle.state != 0)
            {
                return;
            }
            Debug.Log("Send battle finished confirmation");
            VELDANIAPlayer.PlayerData.Battle.state = 2;
            _SendBattleFinished(130);
        }

        /// <summary>
        /// Accepts a replay by resetting local state to 0 and sending an empty code 131, which
        /// makes the other side do the same. It then clears _replaySent and fires
        /// OnWillStartBattle. It does not check the current state first.
        /// </summary>
        public void SendBattleAcceptReplay()
        {
            VELDANIAPlayer.PlayerData.Battle.state = 0;
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    EventMessageQueue.Enqueue(new EventMessage((byte)131, content, new RaiseEventOptions(), new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent((byte)131, content, new RaiseEventOptions(), new SendOptions { Reliability = true });
            }
            _replaySent = false;
            PvPCallbackTargets.OnWillStartBattle();
        }

        /// <summary>
        /// Acts only from state 0 and moves to state 1 before sending code 125. For example, a
        /// first call sends and leaves state 1, and a second call returns at once.
        /// </summary>
        public void SendBattleFinished()
        {
            if (VELDANIAPlayer.PlayerData.Battle.state != 0)
            {
                return;
            }
            Debug.Log("Send battle finishing...");
            VELDANIAPlayer.PlayerData.Battle.state = 1;
            _SendBattleFinished(125);
        }

        /// <summary>
        /// Packs two tables. Entry 20 holds local stats with the died and win flags, and entry 22
        /// the last known opponent stats with both flags sent as 0. The method is public and checks
        /// no state itself, so only SendBattleFinished and SendBattleFinishedConfirmation apply the
        /// state-0 guard.
        /// </summary>
        public void _SendBattleFinished(byte opCode)
        {
            int health = VELDANIAPlayer.PlayerData.PvPInfo.health;
            int booster = VELDANIAPlayer.PlayerData.PvPInfo.booster;
            int score = VELDANIAPlayer.PlayerData.PvPInfo.score;
            int destroyEnemyPercent = VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent;
            int gold = VELDANIAPlayer.PlayerData.PvPInfo.gold;
            int isDied = VELDANIAPlayer.PlayerData.isDied;
            int isWin = VELDANIAPlayer.PlayerData.isWin;

            ExitGames.Client.Photon.Hashtable playerData = new ExitGames.Client.Photon.Hashtable();
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerHealth, health);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerBooster, booster);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerScore, score);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerGold, gold);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDestroyEnemy, destroyEnemyPercent);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDied, isDied);
            playerData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerWin, isWin);

            ExitGames.Client.Photon.Hashtable opponentData = new ExitGames.Client.Photon.Hashtable();
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerHealth, VELDANIAPlayer.Opponent.PvPInfo.health);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerBooster, VELDANIAPlayer.Opponent.PvPInfo.booster);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerScore, VELDANIAPlayer.Opponent.PvPInfo.score);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerGold, VELDANIAPlayer.Opponent.PvPInfo.gold);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDestroyEnemy, VELDANIAPlayer.Opponent.PvPInfo.destroyEnemyPercent);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDied, 0);
            opponentData.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerWin, 0);

            Dictionary<byte, ExitGames.Client.Photon.Hashtable> content = new Dictionary<byte, ExitGames.Client.Photon.Hashtable>();
            content[(byte)20] = playerData;
            content[(byte)22] = opponentData;
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    EventMessageQueue.Enqueue(new EventMessage(opCode, content, new RaiseEventOptions(), new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent(opCode, content, new RaiseEventOptions(), new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Live stats, sent only while state is 0 and with Reliability false, so packets can be
        /// lost. Each carries the next seqNo so receivers can discard updates older than the newest
        /// they have applied.
        /// </summary>
        public void SendBattleCustomDataPlayer()
        {
            if (VELDANIAPlayer.PlayerData.Battle.state != 0)
            {
                return;
            }
            DebugReturn("sending custom data player...");
            int health = VELDANIAPlayer.PlayerData.PvPInfo.health;
            int booster = VELDANIAPlayer.PlayerData.PvPInfo.booster;
            int score = VELDANIAPlayer.PlayerData.PvPInfo.score;
            int destroyEnemyPercent = VELDANIAPlayer.PlayerData.PvPInfo.destroyEnemyPercent;
            int gold = VELDANIAPlayer.PlayerData.PvPInfo.gold;
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerHealth, health);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerBooster, booster);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerScore, score);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerGold, gold);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerDestroyEnemy, destroyEnemyPercent);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PlayerSequenceNumber, seqNo++);
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    EventMessageQueue.Enqueue(new EventMessage((byte)111, content, new RaiseEventOptions(), new SendOptions { Reliability = false }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent((byte)111, content, new RaiseEventOptions(), new SendOptions { Reliability = false });
            }
        }

        /// <summary>
        /// Sends level and difficulty as code 101; receivers write them into both of their Battle
        /// records.
        /// </summary>
        public void SendBattlePvPLevel()
        {
            DebugReturn("sending level PvP to play...");
            int level = VELDANIAPlayer.PlayerData.Battle.level;
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PvPLevel, level);
            content.Add(VELDANIAPlayer.VELDANIAPlayerEventKey.PvPLevelDifficult, VELDANIAPlayer.PlayerData.Battle.levelDifficult);
            if (PhotonConfig.USE_EventMessageQueue)
            {
                lock (_queueEventDataLock)
                {
                    EventMessageQueue.Enqueue(new EventMessage((byte)101, content, new RaiseEventOptions(), new SendOptions { Reliability = true }));
                    Monitor.PulseAll(_queueEventDataLock);
                }
            }
            else
            {
                PhotonNetwork.RaiseEvent((byte)101, content, new RaiseEventOptions(), new SendOptions { Reliability = true });
            }
        }

        /// <summary>
        /// Publishes "nick" plus appearance and battle values. OnJoinedRoom and OnPlayerEnteredRoom
        /// parse only players carrying "nick", because ParsePlayerProperties needs every one of
        /// these keys.
        /// </summary>
        private void SetPlayerProperty()
        {
            PhotonNetwork.LocalPlayer.NickName = VELDANIAPlayer.PlayerData.Nick;
            int avatarId = VELDANIAPlayer.PlayerData.AvatarId;
            int tinyShip = VELDANIAPlayer.PlayerData.TinyShip;
            int mainShip = VELDANIAPlayer.PlayerData.MainShip;
            string avatarUrl = VELDANIAPlayer.PlayerData.AvatarUrl;
            ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
            properties.Add("nick", VELDANIAPlayer.PlayerData.Nick);
            properties.Add("avatar_id", avatarId);
            properties.Add("avatar_url", avatarUrl);
            properties.Add("main_ship", mainShip);
            properties.Add("tiny_ship", tinyShip);
            properties.Add("level", VELDANIAPlayer.PlayerData.Battle.level);
            properties.Add("level_dif", VELDANIAPlayer.PlayerData.Battle.levelDifficult);
            properties.Add("boss_id", VELDANIAPlayer.PlayerData.Battle.arenaBossID);
            PhotonNetwork.LocalPlayer.SetCustomProperties(properties, null, null);
        }

        /// <summary>
        /// Joining the lobby is when player properties are first published, before targets hear
        /// OnJoinedLobby.
        /// </summary>
        public void OnJoinedLobby()
        {
            DebugReturn("OnJoinedLobby");
            SetPlayerProperty();
            PvPCallbackTargets.OnJoinedLobby();
        }

        /// <summary>
        /// Does nothing outside a room. It packs room properties, expected users, nick, user id,
        /// room name and avatar under the byte keys HandleGameBroadCastEvent reads from event 192,
        /// then sends them as operation 191.
        /// </summary>
        public void SendBroadCastInvitationEvent()
        {
            if (!PhotonNetwork.InRoom)
            {
                return;
            }
            ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
            content.Add((byte)15, PhotonNetwork.CurrentRoom.CustomProperties);
            content.Add((byte)247, PhotonNetwork.CurrentRoom.ExpectedUsers);
            content.Add((byte)2, PhotonNetwork.LocalPlayer.NickName);
            content.Add((byte)3, PhotonNetwork.LocalPlayer.UserId);
            content.Add((byte)14, PhotonNetwork.CurrentRoom.Name);
            content.Add((byte)23, VELDANIAPlayer.PlayerData.AvatarUrl);
            content.Add((byte)24, VELDANIAPlayer.PlayerData.AvatarId);
            SendBroadCastEvent(content, 191);
        }

        /// <summary>
        /// Sends only for a non-null, non-empty list. PhotonNetwork.FindFriends returns false when
        /// the request was not sent, and results arrive later through OnFriendListUpdate.
        /// </summary>
        public void FindFriends(string[] friendsToFind)
        {
            if (friendsToFind != null && friendsToFind.Length > 0 && PhotonNetwork.FindFriends(friendsToFind))
            {
                DebugReturn("looking for friends...");
            }
        }

        /// <summary>
        /// Sends a raw operation, 191 by default, instead of using RaiseEvent. It is addressed by
        /// the current lobby's name and type with the content under key 245, and its success
        /// response is logged in NetworkingClient_OpResponseReceived.
        /// </summary>
        public void SendBroadCastEvent(ExitGames.Client.Photon.Hashtable customEventContent, byte operationCode = 191)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[(byte)213] = PhotonNetwork.CurrentLobby.Name;
            parameters[(byte)212] = PhotonNetwork.CurrentLobby.Type;
            parameters[(byte)245] = customEventContent;
            PhotonNetwork.NetworkingClient.LoadBalancingPeer.SendOperation(operationCode, parameters, new SendOptions { Reliability = true });
        }

        public void OnLeftLobby()
        {
        }

        public void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            DebugReturn("roomList {0}", roomList.Count);
        }

        public void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics)
        {
            DebugReturn("OnLobbyStatisticsUpdate {0}", lobbyStatistics.Count);
        }
    }
}
