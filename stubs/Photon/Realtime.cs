// Stand-in for Photon Realtime (Photon.Realtime, the LoadBalancing client under PUN 2): the client
// state, rooms, players, lobby, matchmaking, friends, RaiseEvent and the callback interfaces the game
// implements. It talks to the loopback relay (stubs/PhotonRelay) in place of a Photon server; the
// address the game names (MasterServerAddress) is replaced by the setting VELDANIA_PHOTON
// (host:port, default 127.0.0.1:5055). Network reads happen on a background thread; what they bring
// is queued and run on the game's main thread by PhotonHandler (PhotonNetwork.cs) each frame, so
// every callback, EventReceived and OpResponseReceived runs on the main thread. One exception: a
// ping answer (operation 249) that waits more than a second because no frame runs (the host idles)
// is handed over on a timer thread, so the game's real-time ping watchdog does not see a lost
// connection while the host waits. Calls from other threads (RaiseEvent, SendOperation, InRoom,
// IsConnected) are safe.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonStandIn;
using UnityEngine;

namespace Photon.Realtime
{
    /// <summary>
    /// This enum has fewer states than Photon's ClientState, which also has authenticating,
    /// game-server and name-server states. Here a join goes straight from Joining to Joined, with
    /// no switch to a game server.
    /// </summary>
    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Leaving,
        Disconnecting,
        Disconnected
    }

    /// <summary>
    /// There are only five causes here, while Photon's DisconnectCause has more, among them
    /// timeouts and authentication and quota failures.
    /// </summary>
    public enum DisconnectCause
    {
        None,
        ExceptionOnConnect,
        Exception,
        DisconnectByServerLogic,
        DisconnectByClientLogic
    }

    /// <summary>
    /// There is no MasterClient member here, unlike Photon's ReceiverGroup, where it has the value
    /// 2.
    /// </summary>
    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1
    }

    /// <summary>
    /// Only the default lobby type exists here, while Photon also has SQL and async random lobby
    /// types.
    /// </summary>
    public enum LobbyType : byte
    {
        Default = 0
    }

    public class AuthenticationValues
    {
        public string UserId { get; set; }
    }

    /// <summary>Web-hook flags; the relay has no web hooks.</summary>
    public class WebFlags
    {
    }

    /// <summary>Region list of the Photon Cloud name server; a self-hosted server (and the relay) has none.</summary>
    public class RegionHandler
    {
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;

        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class TypedLobbyInfo : TypedLobby
    {
    }

    /// <summary>
    /// Only Receivers is here. Photon's RaiseEventOptions also has caching, interest-group and
    /// target-actor options.
    /// </summary>
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;
        public bool IsOpen { get; set; } = true;
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
        public bool PublishUserId;
    }

    public class FriendInfo
    {
        internal string Room;

        public string UserId { get; internal set; }
        public bool IsOnline { get; internal set; }
        public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }

        public override string ToString()
        {
            return UserId + (IsOnline ? (IsInRoom ? " in room " + Room : " online") : " offline");
        }
    }

    /// <summary>A room as the lobby lists it.</summary>
    public class RoomInfo
    {
        internal byte m_PlayerCount;

        internal RoomInfo()
        {
            CustomProperties = new Hashtable();
        }

        public string Name { get; internal set; }
        public byte PlayerCount { get { return CountPlayers(); } }
        public Hashtable CustomProperties { get; internal set; }

        internal virtual byte CountPlayers() { return m_PlayerCount; }

        public override string ToString()
        {
            return "Room: '" + Name + "' " + PlayerCount + " players " + CustomProperties;
        }
    }

    /// <summary>The room the client is in.</summary>
    public class Room : RoomInfo
    {
        internal readonly LoadBalancingClient m_Client;
        internal readonly SortedDictionary<int, Player> Players = new SortedDictionary<int, Player>();
        internal int MasterClientId;
        /// <summary>
        /// These are internal fields here. Photon's Room exposes MaxPlayers, IsOpen and IsVisible
        /// as public properties whose setters send the change to the server.
        /// </summary>
        internal byte MaxPlayers;
        internal bool IsOpen;
        internal bool IsVisible;
        internal string[] PropertiesListedInLobby;

        internal Room(LoadBalancingClient client)
        {
            m_Client = client;
        }

        public string[] ExpectedUsers { get; internal set; }

        /// <summary>
        /// expectedProperties and webFlags are ignored in this stub, so no check-and-swap happens.
        /// In Photon, expected properties make the server apply the change only while they still
        /// match.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null, WebFlags webFlags = null)
        {
            return m_Client.SetRoomProperties(this, propertiesToSet);
        }

        internal override byte CountPlayers() { return (byte)Players.Count; }
    }

    /// <summary>A player in a room; the local player exists from the start and is sent along when joining.</summary>
    public class Player
    {
        internal readonly LoadBalancingClient m_Client;
        internal readonly bool IsLocal;
        internal int ActorNumber;
        string m_NickName;

        internal Player(LoadBalancingClient client, bool isLocal, int actorNumber)
        {
            m_Client = client;
            IsLocal = isLocal;
            ActorNumber = actorNumber;
            CustomProperties = new Hashtable();
        }

        public string UserId { get; internal set; }

        public string NickName
        {
            get { return m_NickName; }
            set
            {
                if (m_NickName == value) return;
                m_NickName = value;
                if (IsLocal) m_Client.SendNickName(this);
            }
        }

        internal void SetNickNameSilently(string value) { m_NickName = value; }

        public Hashtable CustomProperties { get; internal set; }

        /// <summary>
        /// expectedValues and webFlags are ignored here, so there is no check-and-swap as Photon
        /// does it.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, WebFlags webFlags = null)
        {
            return m_Client.SetPlayerProperties(this, propertiesToSet);
        }

        public override string ToString()
        {
            return "#" + ActorNumber.ToString("00") + " '" + NickName + "'";
        }
    }

    public interface IConnectionCallbacks
    {
        void OnConnected();
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
        void OnRegionListReceived(RegionHandler regionHandler);
        void OnCustomAuthenticationResponse(Dictionary<string, object> data);
        void OnCustomAuthenticationFailed(string debugMessage);
    }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnLeftLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
        void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics);
    }

    public interface IMatchmakingCallbacks
    {
        void OnFriendListUpdate(List<FriendInfo> friendList);
        void OnCreatedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    /// <summary>
    /// This class adds nothing to PhotonPeer. Photon's LoadBalancingPeer holds the Op methods
    /// (join, create, raise event and so on), which in this stub live on LoadBalancingClient.
    /// </summary>
    public class LoadBalancingPeer : PhotonPeer
    {
        internal LoadBalancingPeer() { }
    }

    /// <summary>The client: connection, lobby, matchmaking and room state, and the callbacks.</summary>
    public class LoadBalancingClient
    {
        readonly object m_Lock = new object();
        readonly ConcurrentQueue<Action> m_Incoming = new ConcurrentQueue<Action>();
        readonly List<object> m_Targets = new List<object>();
        ClientState m_State = ClientState.PeerCreated;
        ClientState m_StateBeforeRoomOp;
        int m_Attempt;
        Room m_Room;
        string m_LastRoomName;
        string m_RejoinRoomName;
        string[] m_FriendsAsked;
        long m_LastDispatchTicks;

        internal LoadBalancingClient()
        {
            LoadBalancingPeer = new LoadBalancingPeer();
            LoadBalancingPeer.MessageReceived = OnMessageReceived;
            LoadBalancingPeer.LinkLost = OnLinkLost;
            LocalPlayer = new Player(this, true, -1);
            CurrentLobby = TypedLobby.Default;
        }

        public string AppId { get; set; }
        public string AppVersion { get; set; }
        public bool EnableLobbyStatistics { get; set; }

        /// <summary>Kept as the game sets it; the connection goes to the relay named by VELDANIA_PHOTON instead.</summary>
        public string MasterServerAddress { get; set; }

        public LoadBalancingPeer LoadBalancingPeer { get; private set; }

        public event Action<EventData> EventReceived;
        public event Action<OperationResponse> OpResponseReceived;
        public event Action<ClientState, ClientState> StateChanged;

        public string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public string UserId
        {
            get { return AuthValues != null ? AuthValues.UserId : null; }
            set
            {
                if (AuthValues == null) AuthValues = new AuthenticationValues();
                AuthValues.UserId = value;
                LocalPlayer.UserId = value;
            }
        }

        public bool IsConnected
        {
            get
            {
                lock (m_Lock) return m_State != ClientState.PeerCreated && m_State != ClientState.Disconnected;
            }
        }

        internal AuthenticationValues AuthValues { get; set; }
        internal Player LocalPlayer { get; private set; }
        internal TypedLobby CurrentLobby { get; private set; }

        internal ClientState State
        {
            get { lock (m_Lock) return m_State; }
        }

        internal Room CurrentRoom
        {
            get { lock (m_Lock) return m_Room; }
        }

        internal bool InRoom
        {
            get { lock (m_Lock) return m_State == ClientState.Joined && m_Room != null; }
        }

        internal bool IsMasterClient
        {
            get
            {
                lock (m_Lock) return m_Room != null && m_Room.MasterClientId == LocalPlayer.ActorNumber;
            }
        }

        internal Player[] PlayerList
        {
            get
            {
                lock (m_Lock)
                {
                    if (m_Room == null) return new Player[0];
                    Player[] list = new Player[m_Room.Players.Count];
                    m_Room.Players.Values.CopyTo(list, 0);
                    return list;
                }
            }
        }

        public void AddCallbackTarget(object target)
        {
            if (target == null) return;
            lock (m_Lock)
            {
                if (!m_Targets.Contains(target)) m_Targets.Add(target);
            }
        }

        // ---------------------------------------------------------------- connection

        /// <summary>Connects to the relay; OnConnected, then OnConnectedToMaster follow.</summary>
        public bool Connect()
        {
            return StartConnect(null);
        }

        internal bool Reconnect()
        {
            if (IsConnected) return false;
            return StartConnect(null);
        }

        /// <summary>
        /// After authentication this sends an ordinary join of the last room by name. Photon
        /// instead rejoins as the same inactive actor.
        /// </summary>
        internal bool ReconnectAndRejoin()
        {
            string room;
            lock (m_Lock) room = m_LastRoomName;
            if (IsConnected || room == null) return false;
            return StartConnect(room);
        }

        bool StartConnect(string rejoinRoom)
        {
            int attempt;
            lock (m_Lock)
            {
                if (m_State != ClientState.PeerCreated && m_State != ClientState.Disconnected)
                {
                    Debug.LogWarning("Photon: Connect() is not possible in state " + m_State);
                    return false;
                }
                attempt = ++m_Attempt;
                m_RejoinRoomName = rejoinRoom;
            }
            Photon.Pun.PhotonHandler.Ensure();
            SetState(ClientState.ConnectingToMasterServer);
            string host;
            int port;
            Wire.RelayAddress(out host, out port);
            Thread connector = new Thread(() =>
            {
                try
                {
                    PhotonPeer.Link link = LoadBalancingPeer.Open(host, port, attempt);
                    Post(attempt, OnLinkOpened);
                    WireMessage auth = new WireMessage { Kind = Wire.KindOperation, Code = Wire.OpAuthenticate };
                    auth.Parameters[Wire.PUserId] = UserId;
                    auth.Parameters[Wire.PNickName] = LocalPlayer.NickName;
                    LoadBalancingPeer.Send(auth);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Photon: cannot reach the relay at " + host + ":" + port + " (" + e.Message + ")");
                    Post(attempt, () => FinishDisconnect(DisconnectCause.ExceptionOnConnect));
                }
            });
            connector.IsBackground = true;
            connector.Name = "Photon stand-in connect";
            connector.Start();
            return true;
        }

        internal void Disconnect()
        {
            int attempt;
            lock (m_Lock)
            {
                if (m_State == ClientState.PeerCreated || m_State == ClientState.Disconnected || m_State == ClientState.Disconnecting) return;
                attempt = ++m_Attempt;
            }
            LoadBalancingPeer.Close();
            SetState(ClientState.Disconnecting);
            Post(attempt, () => FinishDisconnect(DisconnectCause.DisconnectByClientLogic));
        }

        void OnLinkOpened()
        {
            Each<IConnectionCallbacks>(c => c.OnConnected());
        }

        void OnLinkLost(PhotonPeer.Link link, Exception error)
        {
            DisconnectCause cause = error == null ? DisconnectCause.DisconnectByServerLogic : DisconnectCause.Exception;
            Post(link.Attempt, () => FinishDisconnect(cause));
        }

        void FinishDisconnect(DisconnectCause cause)
        {
            bool wasInRoom;
            lock (m_Lock)
            {
                wasInRoom = m_Room != null;
                m_Room = null;
                m_FriendsAsked = null;
                LocalPlayer.ActorNumber = -1;
            }
            LoadBalancingPeer.Close();
            SetState(ClientState.Disconnected);
            if (wasInRoom) Each<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            Each<IConnectionCallbacks>(c => c.OnDisconnected(cause));
        }

        // ---------------------------------------------------------------- lobby and matchmaking

        bool ReadyOnMaster(string what)
        {
            ClientState state = State;
            if (state == ClientState.ConnectedToMasterServer || state == ClientState.JoinedLobby) return true;
            Debug.LogError("Photon: " + what + " failed. Client is " + state + " (must be connected to the master server and ready).");
            return false;
        }

        internal bool OpJoinLobby(TypedLobby lobby)
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (!ReadyOnMaster("JoinLobby")) return false;
            CurrentLobby = lobby ?? TypedLobby.Default;
            SetState(ClientState.JoiningLobby);
            if (SendOp(Wire.OpJoinLobby, new Dictionary<byte, object>())) return true;
            SetState(ClientState.ConnectedToMasterServer);
            return false;
        }

        internal bool OpCreateRoom(string roomName, RoomOptions options, TypedLobby lobby, string[] expectedUsers)
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (!ReadyOnMaster("CreateRoom")) return false;
            if (options == null) options = new RoomOptions();
            CurrentLobby = lobby ?? TypedLobby.Default;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PRoomName] = roomName;
            p[Wire.PIsVisible] = options.IsVisible;
            p[Wire.PIsOpen] = options.IsOpen;
            p[Wire.PMaxPlayers] = options.MaxPlayers;
            p[Wire.PGameProperties] = Wire.Copy(options.CustomRoomProperties);
            p[Wire.PLobbyProps] = options.CustomRoomPropertiesForLobby ?? new string[0];
            p[Wire.PPublishUserId] = options.PublishUserId;
            p[Wire.PExpectedUsers] = expectedUsers;
            return SendRoomOp(Wire.OpCreateGame, p);
        }

        internal bool OpJoinRoom(string roomName, string[] expectedUsers)
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("Photon: JoinRoom failed. A room name is required.");
                return false;
            }
            if (!ReadyOnMaster("JoinRoom")) return false;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PRoomName] = roomName;
            p[Wire.PExpectedUsers] = expectedUsers;
            return SendRoomOp(Wire.OpJoinGame, p);
        }

        internal bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (!ReadyOnMaster("JoinRandomRoom")) return false;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PGameProperties] = Wire.Copy(expectedCustomRoomProperties);
            p[Wire.PMaxPlayers] = expectedMaxPlayers;
            return SendRoomOp(Wire.OpJoinRandomGame, p);
        }

        bool SendRoomOp(byte code, Dictionary<byte, object> p)
        {
            p[Wire.PPlayerProperties] = Wire.Copy(LocalPlayer.CustomProperties);
            p[Wire.PNickName] = LocalPlayer.NickName;
            ClientState before = State;
            lock (m_Lock) m_StateBeforeRoomOp = before;
            SetState(ClientState.Joining);
            if (SendOp(code, p)) return true;
            SetState(before);
            return false;
        }

        internal bool OpLeaveRoom()
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (!InRoom)
            {
                Debug.LogWarning("Photon: LeaveRoom() failed: not in a room (" + State + ").");
                return false;
            }
            SetState(ClientState.Leaving);
            if (SendOp(Wire.OpLeave, new Dictionary<byte, object>())) return true;
            SetState(ClientState.Joined);
            return false;
        }

        internal bool OpFindFriends(string[] friendsToFind)
        {
            Photon.Pun.PhotonHandler.Ensure();
            if (friendsToFind == null || friendsToFind.Length == 0) return false;
            if (!ReadyOnMaster("FindFriends")) return false;
            lock (m_Lock)
            {
                if (m_FriendsAsked != null) return false;
                m_FriendsAsked = (string[])friendsToFind.Clone();
            }
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PFriendIds] = friendsToFind;
            if (SendOp(Wire.OpFindFriends, p)) return true;
            lock (m_Lock) m_FriendsAsked = null;
            return false;
        }

        internal bool OpRaiseEvent(byte eventCode, object eventContent, RaiseEventOptions options, SendOptions sendOptions)
        {
            if (!InRoom || eventCode >= 200)
            {
                Debug.LogWarning("Photon: RaiseEvent(" + eventCode + ") failed. The event is not sent: not in a room, or the code is not below 200.");
                return false;
            }
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PCode] = eventCode;
            p[Wire.PData] = eventContent;
            p[Wire.PReceiverGroup] = (byte)(options != null ? options.Receivers : ReceiverGroup.Others);
            return SendOp(Wire.OpRaiseEvent, p);
        }

        // ---------------------------------------------------------------- properties

        internal bool SetPlayerProperties(Player player, Hashtable props)
        {
            if (props == null || props.Count == 0) return false;
            bool inRoom;
            lock (m_Lock)
            {
                inRoom = m_State == ClientState.Joined && m_Room != null && m_Room.Players.ContainsKey(player.ActorNumber)
                    && m_Room.Players[player.ActorNumber] == player;
            }
            if (!inRoom)
            {
                if (!player.IsLocal) return false;
                Wire.Merge(player.CustomProperties, props);
                return true;
            }
            Wire.Merge(player.CustomProperties, props);
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PTargetActorNr] = player.ActorNumber;
            p[Wire.PProperties] = props;
            return SendOp(Wire.OpSetProperties, p);
        }

        internal bool SetRoomProperties(Room room, Hashtable props)
        {
            if (props == null || props.Count == 0) return false;
            lock (m_Lock)
            {
                if (m_Room != room || m_State != ClientState.Joined) return false;
            }
            Wire.Merge(room.CustomProperties, props);
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PTargetActorNr] = 0;
            p[Wire.PProperties] = props;
            return SendOp(Wire.OpSetProperties, p);
        }

        internal void SendNickName(Player local)
        {
            if (!InRoom) return;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PTargetActorNr] = local.ActorNumber;
            p[Wire.PNickName] = local.NickName;
            SendOp(Wire.OpSetProperties, p);
        }

        bool SendOp(byte code, Dictionary<byte, object> p)
        {
            return LoadBalancingPeer.SendOperation(code, p, new SendOptions { Reliability = true });
        }

        // ---------------------------------------------------------------- incoming

        /// <summary>Reader thread: queue for the main thread (a ping answer may go straight, see the file header).</summary>
        void OnMessageReceived(PhotonPeer.Link link, WireMessage m)
        {
            int attempt = link.Attempt;
            if (m.Kind == Wire.KindResponse && m.Code == Wire.OpPing)
            {
                int delivered = 0;
                Action deliver = () =>
                {
                    if (Interlocked.Exchange(ref delivered, 1) == 0) HandleResponse(m);
                };
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    long idle = DateTime.UtcNow.Ticks - Interlocked.Read(ref m_LastDispatchTicks);
                    if (idle > TimeSpan.TicksPerSecond) deliver();
                    timer.Dispose();
                }, null, 1000, Timeout.Infinite);
                Post(attempt, deliver);
                return;
            }
            Post(attempt, () =>
            {
                if (m.Kind == Wire.KindResponse) HandleResponse(m);
                else if (m.Kind == Wire.KindEvent) HandleEvent(m);
            });
        }

        void Post(int attempt, Action action)
        {
            m_Incoming.Enqueue(() =>
            {
                lock (m_Lock)
                {
                    if (attempt != m_Attempt) return;
                }
                action();
            });
        }

        /// <summary>Main thread, each frame (PhotonHandler.Update): runs what the network brought.</summary>
        internal void DispatchIncoming()
        {
            Interlocked.Exchange(ref m_LastDispatchTicks, DateTime.UtcNow.Ticks);
            Action action;
            while (m_Incoming.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void HandleResponse(WireMessage m)
        {
            OperationResponse response = new OperationResponse
            {
                OperationCode = m.Code,
                ReturnCode = m.ReturnCode,
                DebugMessage = m.DebugMessage,
                Parameters = m.Parameters
            };
            switch (m.Code)
            {
                case Wire.OpAuthenticate:
                    OnAuthenticated(m);
                    break;
                case Wire.OpJoinLobby:
                    if (m.ReturnCode == Wire.Ok)
                    {
                        SetState(ClientState.JoinedLobby);
                        Each<ILobbyCallbacks>(c => c.OnJoinedLobby());
                    }
                    else
                    {
                        SetState(ClientState.ConnectedToMasterServer);
                    }
                    break;
                case Wire.OpCreateGame:
                case Wire.OpJoinGame:
                case Wire.OpJoinRandomGame:
                    OnRoomOpResponse(m);
                    break;
                case Wire.OpLeave:
                    OnLeftRoom();
                    break;
                case Wire.OpFindFriends:
                    OnFriendsFound(m);
                    break;
            }
            Action<OperationResponse> handler = OpResponseReceived;
            if (handler != null)
            {
                try
                {
                    handler(response);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnAuthenticated(WireMessage m)
        {
            if (m.ReturnCode != Wire.Ok)
            {
                FinishDisconnect(DisconnectCause.DisconnectByServerLogic);
                return;
            }
            string userId = m.Get(Wire.PUserId) as string;
            if (!string.IsNullOrEmpty(userId))
            {
                if (AuthValues == null) AuthValues = new AuthenticationValues();
                AuthValues.UserId = userId;
                LocalPlayer.UserId = userId;
            }
            string rejoin;
            lock (m_Lock)
            {
                rejoin = m_RejoinRoomName;
                m_RejoinRoomName = null;
            }
            SetState(ClientState.ConnectedToMasterServer);
            if (rejoin != null)
            {
                Dictionary<byte, object> p = new Dictionary<byte, object>();
                p[Wire.PRoomName] = rejoin;
                SendRoomOp(Wire.OpJoinGame, p);
                return;
            }
            ArrivedOnMaster();
        }

        void ArrivedOnMaster()
        {
            Each<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            if (EnableLobbyStatistics)
            {
                // The list is built locally, with one entry for the default lobby and no player or
                // room counts (this TypedLobbyInfo has none). In Photon, the server sends
                // statistics for each lobby.
                List<TypedLobbyInfo> stats = new List<TypedLobbyInfo>();
                stats.Add(new TypedLobbyInfo { Name = TypedLobby.Default.Name, Type = TypedLobby.Default.Type });
                Each<ILobbyCallbacks>(c => c.OnLobbyStatisticsUpdate(stats));
            }
        }

        void OnRoomOpResponse(WireMessage m)
        {
            if (m.ReturnCode != Wire.Ok)
            {
                ClientState back;
                lock (m_Lock) back = m_StateBeforeRoomOp;
                SetState(back == ClientState.JoinedLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMasterServer);
                short code = m.ReturnCode;
                string message = m.DebugMessage;
                if (m.Code == Wire.OpCreateGame) Each<IMatchmakingCallbacks>(c => c.OnCreateRoomFailed(code, message));
                else if (m.Code == Wire.OpJoinRandomGame) Each<IMatchmakingCallbacks>(c => c.OnJoinRandomFailed(code, message));
                else Each<IMatchmakingCallbacks>(c => c.OnJoinRoomFailed(code, message));
                return;
            }
            Room room = new Room(this);
            room.Name = m.Get(Wire.PRoomName) as string;
            room.CustomProperties = (m.Get(Wire.PGameProperties) as Hashtable) ?? new Hashtable();
            room.PropertiesListedInLobby = m.Get(Wire.PLobbyProps) as string[];
            room.ExpectedUsers = m.Get(Wire.PExpectedUsers) as string[];
            room.MaxPlayers = (byte)m.Get(Wire.PMaxPlayers);
            room.IsOpen = (bool)m.Get(Wire.PIsOpen);
            room.IsVisible = (bool)m.Get(Wire.PIsVisible);
            room.MasterClientId = (int)m.Get(Wire.PMasterClientId);
            int myActor = (int)m.Get(Wire.PActorNr);
            lock (m_Lock)
            {
                LocalPlayer.ActorNumber = myActor;
                room.Players[myActor] = LocalPlayer;
                foreach (object o in (object[])m.Get(Wire.PPlayers))
                {
                    Player other = MakePlayer((Hashtable)o);
                    if (other.ActorNumber != myActor) room.Players[other.ActorNumber] = other;
                }
                m_Room = room;
                m_LastRoomName = room.Name;
            }
            SetState(ClientState.Joined);
            if (m.Code == Wire.OpCreateGame) Each<IMatchmakingCallbacks>(c => c.OnCreatedRoom());
            Each<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
        }

        Player MakePlayer(Hashtable snapshot)
        {
            Player p = new Player(this, false, (int)snapshot[Wire.PActorNr]);
            p.UserId = snapshot[Wire.PUserId] as string;
            p.SetNickNameSilently(snapshot[Wire.PNickName] as string);
            p.CustomProperties = (snapshot[Wire.PPlayerProperties] as Hashtable) ?? new Hashtable();
            return p;
        }

        /// <summary>
        /// Photon's client leaves the game server and reconnects to the master before
        /// OnConnectedToMaster. This stub keeps its one connection and only calls ArrivedOnMaster,
        /// which gives the same callbacks.
        /// </summary>
        void OnLeftRoom()
        {
            lock (m_Lock)
            {
                m_Room = null;
                LocalPlayer.ActorNumber = -1;
            }
            SetState(ClientState.ConnectedToMasterServer);
            Each<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            ArrivedOnMaster();
        }

        void OnFriendsFound(WireMessage m)
        {
            string[] asked;
            lock (m_Lock)
            {
                asked = m_FriendsAsked;
                m_FriendsAsked = null;
            }
            if (asked == null || m.ReturnCode != Wire.Ok) return;
            bool[] online = m.Get(Wire.PFriendsOnline) as bool[] ?? new bool[0];
            string[] rooms = m.Get(Wire.PFriendRooms) as string[] ?? new string[0];
            List<FriendInfo> list = new List<FriendInfo>();
            for (int i = 0; i < asked.Length; i++)
            {
                list.Add(new FriendInfo
                {
                    UserId = asked[i],
                    IsOnline = i < online.Length && online[i],
                    Room = i < rooms.Length ? rooms[i] : null
                });
            }
            Each<IMatchmakingCallbacks>(c => c.OnFriendListUpdate(list));
        }

        void HandleEvent(WireMessage m)
        {
            Room room = CurrentRoom;
            switch (m.Code)
            {
                case Wire.EvJoin:
                    if (room != null)
                    {
                        Player newPlayer = MakePlayer((Hashtable)m.Get(Wire.PData));
                        if (newPlayer.ActorNumber != LocalPlayer.ActorNumber)
                        {
                            lock (m_Lock) room.Players[newPlayer.ActorNumber] = newPlayer;
                            Each<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(newPlayer));
                        }
                    }
                    break;
                case Wire.EvLeave:
                    if (room != null)
                    {
                        int actor = (int)m.Get(Wire.PActorNr);
                        int master = (int)m.Get(Wire.PMasterClientId);
                        Player left;
                        bool masterChanged;
                        lock (m_Lock)
                        {
                            if (room.Players.TryGetValue(actor, out left)) room.Players.Remove(actor);
                            masterChanged = master != room.MasterClientId;
                            room.MasterClientId = master;
                        }
                        if (left != null) Each<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(left));
                        Player newMaster;
                        if (masterChanged && room.Players.TryGetValue(master, out newMaster))
                            Each<IInRoomCallbacks>(c => c.OnMasterClientSwitched(newMaster));
                    }
                    break;
                case Wire.EvPropertiesChanged:
                    if (room != null)
                    {
                        int target = (int)m.Get(Wire.PTargetActorNr);
                        Hashtable changes = m.Get(Wire.PProperties) as Hashtable;
                        if (target == 0)
                        {
                            if (changes != null)
                            {
                                Wire.Merge(room.CustomProperties, changes);
                                Each<IInRoomCallbacks>(c => c.OnRoomPropertiesUpdate(changes));
                            }
                        }
                        else
                        {
                            Player player;
                            if (room.Players.TryGetValue(target, out player))
                            {
                                if (m.Parameters.ContainsKey(Wire.PNickName)) player.SetNickNameSilently(m.Get(Wire.PNickName) as string);
                                if (changes != null)
                                {
                                    Wire.Merge(player.CustomProperties, changes);
                                    Each<IInRoomCallbacks>(c => c.OnPlayerPropertiesUpdate(player, changes));
                                }
                            }
                        }
                    }
                    break;
                case Wire.EvGameList:
                {
                    List<RoomInfo> list = new List<RoomInfo>();
                    object[] games = m.Get(Wire.PGameList) as object[];
                    if (games != null)
                    {
                        foreach (object o in games)
                        {
                            Hashtable g = (Hashtable)o;
                            RoomInfo info = new RoomInfo();
                            info.Name = g[Wire.PRoomName] as string;
                            info.m_PlayerCount = (byte)(int)g[Wire.PPlayerCount];
                            info.CustomProperties = (g[Wire.PGameProperties] as Hashtable) ?? new Hashtable();
                            list.Add(info);
                        }
                    }
                    Each<ILobbyCallbacks>(c => c.OnRoomListUpdate(list));
                    break;
                }
            }
            EventData eventData = new EventData { Code = m.Code, Parameters = m.Parameters };
            Action<EventData> handler = EventReceived;
            if (handler != null)
            {
                try
                {
                    handler(eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---------------------------------------------------------------- helpers

        void SetState(ClientState state)
        {
            ClientState previous;
            lock (m_Lock)
            {
                previous = m_State;
                m_State = state;
            }
            if (previous == state) return;
            Action<ClientState, ClientState> handler = StateChanged;
            if (handler != null)
            {
                try
                {
                    handler(previous, state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Calls each registered target of type T, outside the lock (targets may call back in).</summary>
        void Each<T>(Action<T> call) where T : class
        {
            object[] targets;
            lock (m_Lock) targets = m_Targets.ToArray();
            foreach (object o in targets)
            {
                T target = o as T;
                if (target == null) continue;
                try
                {
                    call(target);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
