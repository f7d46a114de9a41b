// Stand-in for the Photon server (a self-hosted Photon Server with the LoadBalancing master and game
// servers, plus the game's two custom operations): a loopback relay for the Photon client stand-in
// in stubs/Photon, speaking the protocol in stubs/Photon/Protocol.cs over TCP. It keeps the
// connected users, the one (default) lobby and the rooms (name, visibility, open, max players,
// expected users, custom properties and which of them the lobby lists); it does random matchmaking
// by lobby-property filter and named joins, relays RaiseEvent and property changes, answers the
// ping (operation 249), sends operation 191's content as event 192 to the users in the lobby,
// answers FindFriends, and tells a room's members when someone leaves or drops.
// Start(port)/Stop() let tests run it in-process; Program.Main runs it as a console program.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PhotonStandIn;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace PhotonRelay
{
    public sealed class RelayServer
    {
        sealed class Client
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public readonly object WriteLock = new object();
            public bool Closed;
            public bool Authenticated;
            public string UserId;
            public string NickName;
            public bool InLobby;
            public Room Room;
            public int ActorNr;
            public Hashtable Props = new Hashtable();
        }

        sealed class Room
        {
            public string Name;
            public bool IsVisible;
            public bool IsOpen;
            public byte MaxPlayers;
            public bool PublishUserId;
            public string[] ExpectedUsers;
            public string[] LobbyProps;
            public Hashtable Props = new Hashtable();
            public readonly List<Client> Members = new List<Client>();
            public int NextActor = 1;
            public int MasterActor;
        }

        readonly object m_Lock = new object();
        readonly List<Client> m_Clients = new List<Client>();
        readonly List<Room> m_Rooms = new List<Room>();
        TcpListener m_Listener;
        Thread m_AcceptThread;
        volatile bool m_Running;

        /// <summary>The port listened on (the real one when Start was given 0).</summary>
        public int Port { get; private set; }

        /// <summary>Where to log what happens (null: quiet).</summary>
        public Action<string> Log { get; set; }

        public void Start(int port)
        {
            Start("127.0.0.1", port);
        }

        public void Start(string host, int port)
        {
            if (m_Running) throw new InvalidOperationException("The relay is already running.");
            IPAddress address;
            if (!IPAddress.TryParse(host, out address)) address = IPAddress.Loopback;
            m_Listener = new TcpListener(address, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Running = true;
            m_AcceptThread = new Thread(AcceptLoop);
            m_AcceptThread.IsBackground = true;
            m_AcceptThread.Name = "Photon relay accept";
            m_AcceptThread.Start();
            Say("listening on " + address + ":" + Port);
        }

        public void Stop()
        {
            if (!m_Running) return;
            m_Running = false;
            try { m_Listener.Stop(); } catch (Exception) { }
            List<Client> clients;
            lock (m_Lock)
            {
                clients = new List<Client>(m_Clients);
                m_Clients.Clear();
                m_Rooms.Clear();
            }
            foreach (Client c in clients) Close(c);
            if (m_AcceptThread != null) m_AcceptThread.Join(2000);
            Say("stopped");
        }

        void Say(string text)
        {
            Action<string> log = Log;
            if (log != null) log("[photon-relay] " + text);
        }

        void AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient tcp;
                try
                {
                    tcp = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (!m_Running) return;
                    continue;
                }
                tcp.NoDelay = true;
                Client client = new Client { Tcp = tcp, Stream = tcp.GetStream() };
                lock (m_Lock) m_Clients.Add(client);
                Thread reader = new Thread(() => ReadLoop(client));
                reader.IsBackground = true;
                reader.Name = "Photon relay reader";
                reader.Start();
            }
        }

        void ReadLoop(Client client)
        {
            try
            {
                while (m_Running)
                {
                    WireMessage m = Wire.Read(client.Stream);
                    if (m == null) break;
                    if (m.Kind != Wire.KindOperation) continue;
                    lock (m_Lock)
                    {
                        if (client.Closed) break;
                        Handle(client, m);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_Running && !client.Closed) Say("connection error (" + client.UserId + "): " + e.Message);
            }
            lock (m_Lock) Drop(client);
        }

        // ---------------------------------------------------------------- operations (under m_Lock)

        void Handle(Client c, WireMessage op)
        {
            // Any operation is handled whether or not the connection has authenticated first. A
            // Photon server refuses every operation but authentication until then.
            switch (op.Code)
            {
                case Wire.OpAuthenticate: Authenticate(c, op); break;
                case Wire.OpJoinLobby: JoinLobby(c, op); break;
                case Wire.OpCreateGame: CreateGame(c, op); break;
                case Wire.OpJoinGame: JoinGame(c, op); break;
                case Wire.OpJoinRandomGame: JoinRandomGame(c, op); break;
                case Wire.OpLeave: Leave(c, op); break;
                case Wire.OpRaiseEvent: RaiseEvent(c, op); break;
                case Wire.OpSetProperties: SetProperties(c, op); break;
                case Wire.OpFindFriends: FindFriends(c, op); break;
                case Wire.OpBroadcast: Broadcast(c, op); break;
                case Wire.OpPing: Respond(c, op.Code, Wire.Ok, null, null); break;
                default: Respond(c, op.Code, Wire.InvalidOperation, "unknown operation " + op.Code, null); break;
            }
        }

        void Authenticate(Client c, WireMessage op)
        {
            string userId = op.Get(Wire.PUserId) as string;
            if (string.IsNullOrEmpty(userId)) userId = Guid.NewGuid().ToString();
            c.UserId = userId;
            c.NickName = op.Get(Wire.PNickName) as string;
            c.Authenticated = true;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PUserId] = userId;
            Respond(c, op.Code, Wire.Ok, null, p);
            Say("connected: " + userId + " '" + c.NickName + "'");
        }

        void JoinLobby(Client c, WireMessage op)
        {
            if (c.Room != null)
            {
                Respond(c, op.Code, Wire.InvalidOperation, "in a room", null);
                return;
            }
            c.InLobby = true;
            Respond(c, op.Code, Wire.Ok, null, null);
            // The game list is sent once, when the lobby is joined. Rooms created, filled or
            // removed later are not announced. Photon keeps lobby members current with game-list
            // update events.
            List<object> games = new List<object>();
            foreach (Room r in m_Rooms)
            {
                if (!r.IsVisible) continue;
                Hashtable g = new Hashtable();
                g[Wire.PRoomName] = r.Name;
                g[Wire.PPlayerCount] = r.Members.Count;
                g[Wire.PGameProperties] = LobbyProperties(r);
                games.Add(g);
            }
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PGameList] = games.ToArray();
            SendEvent(c, Wire.EvGameList, p);
        }

        void CreateGame(Client c, WireMessage op)
        {
            if (c.Room != null)
            {
                Respond(c, op.Code, Wire.InvalidOperation, "already in a room", null);
                return;
            }
            string name = op.Get(Wire.PRoomName) as string;
            if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
            if (FindRoom(name) != null)
            {
                Respond(c, op.Code, Wire.GameIdAlreadyExists, "A game with the name " + name + " already exists.", null);
                return;
            }
            Room room = new Room
            {
                Name = name,
                IsVisible = (bool)op.Get(Wire.PIsVisible),
                IsOpen = (bool)op.Get(Wire.PIsOpen),
                MaxPlayers = (byte)op.Get(Wire.PMaxPlayers),
                PublishUserId = (bool)op.Get(Wire.PPublishUserId),
                ExpectedUsers = op.Get(Wire.PExpectedUsers) as string[],
                LobbyProps = (op.Get(Wire.PLobbyProps) as string[]) ?? new string[0],
                Props = Wire.Copy(op.Get(Wire.PGameProperties) as Hashtable)
            };
            m_Rooms.Add(room);
            Say("room created: " + name + " by " + c.UserId + " " + room.Props
                + (room.ExpectedUsers != null ? " expecting " + string.Join(",", room.ExpectedUsers) : ""));
            Enter(c, room, op);
        }

        void JoinGame(Client c, WireMessage op)
        {
            if (c.Room != null)
            {
                Respond(c, op.Code, Wire.InvalidOperation, "already in a room", null);
                return;
            }
            string name = op.Get(Wire.PRoomName) as string;
            Room room = FindRoom(name);
            if (room == null)
            {
                Respond(c, op.Code, Wire.GameDoesNotExist, "Game does not exist", null);
                return;
            }
            if (!room.IsOpen)
            {
                Respond(c, op.Code, Wire.GameClosed, "Game closed", null);
                return;
            }
            string[] moreExpected = op.Get(Wire.PExpectedUsers) as string[];
            if (moreExpected != null && moreExpected.Length > 0)
            {
                List<string> all = new List<string>(room.ExpectedUsers ?? new string[0]);
                foreach (string u in moreExpected) if (!all.Contains(u)) all.Add(u);
                room.ExpectedUsers = all.ToArray();
            }
            if (!HasSlotFor(room, c.UserId))
            {
                Respond(c, op.Code, Wire.GameFull, "Game full", null);
                return;
            }
            Enter(c, room, op);
        }

        void JoinRandomGame(Client c, WireMessage op)
        {
            if (c.Room != null)
            {
                Respond(c, op.Code, Wire.InvalidOperation, "already in a room", null);
                return;
            }
            Hashtable filter = op.Get(Wire.PGameProperties) as Hashtable;
            byte maxPlayers = (byte)op.Get(Wire.PMaxPlayers);
            foreach (Room room in m_Rooms)
            {
                if (!room.IsVisible || !room.IsOpen) continue;
                if (maxPlayers != 0 && room.MaxPlayers != maxPlayers) continue;
                if (!HasSlotFor(room, c.UserId)) continue;
                if (!Matches(room, filter)) continue;
                Enter(c, room, op);
                return;
            }
            Respond(c, op.Code, Wire.NoRandomMatchFound, "No match found", null);
        }

        void Leave(Client c, WireMessage op)
        {
            if (c.Room != null) RemoveFromRoom(c);
            Respond(c, op.Code, Wire.Ok, null, null);
        }

        void RaiseEvent(Client c, WireMessage op)
        {
            Room room = c.Room;
            if (room == null) return;
            byte code = (byte)op.Get(Wire.PCode);
            object receivers = op.Get(Wire.PReceiverGroup);
            // Only receiver group 1 (All) is honoured. Every other value, including 2 (master
            // client), goes to all members but the sender, whereas Photon sends group 2 to the
            // master client alone. Target actors, interest groups and event caching are not read
            // either.
            bool all = receivers is byte && (byte)receivers == 1;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PData] = op.Get(Wire.PData);
            p[Wire.PActorNr] = c.ActorNr;
            byte[] frame = Frame(Wire.KindEvent, code, p);
            foreach (Client m in room.Members.ToArray())
                if (all || m != c) Write(m, frame);
        }

        void SetProperties(Client c, WireMessage op)
        {
            Room room = c.Room;
            if (room == null)
            {
                Respond(c, op.Code, Wire.NotInRoom, "not in a room", null);
                return;
            }
            int target = (int)op.Get(Wire.PTargetActorNr);
            Hashtable changes = op.Get(Wire.PProperties) as Hashtable;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PTargetActorNr] = target;
            if (changes != null) p[Wire.PProperties] = changes;
            // Changes are applied without comparing any expected values. Photon rejects a
            // check-and-swap change whose expected values differ from the current ones.
            if (target == 0)
            {
                Wire.Merge(room.Props, changes);
            }
            else
            {
                Client who = room.Members.Find(m => m.ActorNr == target);
                if (who == null)
                {
                    Respond(c, op.Code, Wire.InvalidOperation, "no actor " + target, null);
                    return;
                }
                Wire.Merge(who.Props, changes);
                if (op.Parameters.ContainsKey(Wire.PNickName))
                {
                    who.NickName = op.Get(Wire.PNickName) as string;
                    p[Wire.PNickName] = who.NickName;
                }
            }
            Respond(c, op.Code, Wire.Ok, null, null);
            byte[] frame = Frame(Wire.KindEvent, Wire.EvPropertiesChanged, p);
            foreach (Client m in room.Members.ToArray()) Write(m, frame);
        }

        void FindFriends(Client c, WireMessage op)
        {
            string[] ids = (op.Get(Wire.PFriendIds) as string[]) ?? new string[0];
            bool[] online = new bool[ids.Length];
            string[] rooms = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // The answer is given whether or not the asker is in a room. On Photon only the
                // master server answers FindFriends, so a client in a room cannot use it.
                foreach (Client other in m_Clients)
                {
                    if (other.Closed || !other.Authenticated || other.UserId != ids[i]) continue;
                    online[i] = true;
                    if (other.Room != null) rooms[i] = other.Room.Name;
                }
                if (rooms[i] == null) rooms[i] = "";
            }
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PFriendsOnline] = online;
            p[Wire.PFriendRooms] = rooms;
            Respond(c, op.Code, Wire.Ok, null, p);
        }

        void Broadcast(Client c, WireMessage op)
        {
            Respond(c, op.Code, Wire.Ok, null, null);
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PData] = op.Get(Wire.PData);
            byte[] frame = Frame(Wire.KindEvent, Wire.EvBroadcast, p);
            int count = 0;
            foreach (Client other in m_Clients.ToArray())
            {
                if (other == c || other.Closed || !other.InLobby || other.Room != null) continue;
                Write(other, frame);
                count++;
            }
            Say("broadcast from " + c.UserId + " to " + count + " lobby user(s)");
        }

        // ---------------------------------------------------------------- rooms (under m_Lock)

        Room FindRoom(string name)
        {
            if (name == null) return null;
            return m_Rooms.Find(r => r.Name == name);
        }

        /// <summary>Photon's slot rule: expected users keep their slots free for them.</summary>
        static bool HasSlotFor(Room room, string userId)
        {
            if (room.MaxPlayers == 0) return true;
            if (room.Members.Count >= room.MaxPlayers) return false;
            if (room.ExpectedUsers == null || room.ExpectedUsers.Length == 0) return true;
            if (Array.IndexOf(room.ExpectedUsers, userId) >= 0) return true;
            int reserved = 0;
            foreach (string u in room.ExpectedUsers)
                if (!room.Members.Exists(m => m.UserId == u)) reserved++;
            return room.Members.Count + reserved < room.MaxPlayers;
        }

        /// <summary>Every filter entry must equal (value and type) a property the lobby lists.</summary>
        static bool Matches(Room room, Hashtable filter)
        {
            if (filter == null) return true;
            foreach (KeyValuePair<object, object> kv in filter)
            {
                string key = kv.Key as string;
                if (key == null || Array.IndexOf(room.LobbyProps, key) < 0) return false;
                object value = room.Props[key];
                if (!Equals(value, kv.Value)) return false;
            }
            return true;
        }

        static Hashtable LobbyProperties(Room room)
        {
            Hashtable listed = new Hashtable();
            foreach (string key in room.LobbyProps)
                if (room.Props.ContainsKey(key)) listed[key] = room.Props[key];
            return listed;
        }

        void Enter(Client c, Room room, WireMessage op)
        {
            c.Props = Wire.Copy(op.Get(Wire.PPlayerProperties) as Hashtable);
            if (op.Parameters.ContainsKey(Wire.PNickName)) c.NickName = op.Get(Wire.PNickName) as string;
            c.ActorNr = room.NextActor++;
            c.Room = room;
            c.InLobby = false;
            room.Members.Add(c);
            if (room.MasterActor == 0) room.MasterActor = c.ActorNr;

            List<object> players = new List<object>();
            foreach (Client m in room.Members) players.Add(Snapshot(room, m, c));
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PRoomName] = room.Name;
            p[Wire.PGameProperties] = Wire.Copy(room.Props);
            p[Wire.PLobbyProps] = room.LobbyProps;
            p[Wire.PExpectedUsers] = room.ExpectedUsers;
            p[Wire.PMaxPlayers] = room.MaxPlayers;
            p[Wire.PIsOpen] = room.IsOpen;
            p[Wire.PIsVisible] = room.IsVisible;
            p[Wire.PMasterClientId] = room.MasterActor;
            p[Wire.PActorNr] = c.ActorNr;
            p[Wire.PPlayers] = players.ToArray();
            Respond(c, op.Code, Wire.Ok, null, p);
            Say(c.UserId + " joined room " + room.Name + " as actor " + c.ActorNr + " (" + room.Members.Count + " in room)");

            foreach (Client m in room.Members.ToArray())
            {
                if (m == c) continue;
                Dictionary<byte, object> e = new Dictionary<byte, object>();
                e[Wire.PActorNr] = c.ActorNr;
                e[Wire.PData] = Snapshot(room, c, m);
                SendEvent(m, Wire.EvJoin, e);
            }
        }

        static Hashtable Snapshot(Room room, Client player, Client viewer)
        {
            Hashtable s = new Hashtable();
            s[Wire.PActorNr] = player.ActorNr;
            s[Wire.PUserId] = room.PublishUserId || player == viewer ? player.UserId : null;
            s[Wire.PNickName] = player.NickName;
            s[Wire.PPlayerProperties] = Wire.Copy(player.Props);
            return s;
        }

        void RemoveFromRoom(Client c)
        {
            Room room = c.Room;
            int actor = c.ActorNr;
            room.Members.Remove(c);
            c.Room = null;
            c.ActorNr = 0;
            Say(c.UserId + " left room " + room.Name + " (" + room.Members.Count + " left)");
            if (room.Members.Count == 0)
            {
                m_Rooms.Remove(room);
                return;
            }
            if (room.MasterActor == actor) room.MasterActor = room.Members[0].ActorNr;
            Dictionary<byte, object> p = new Dictionary<byte, object>();
            p[Wire.PActorNr] = actor;
            p[Wire.PMasterClientId] = room.MasterActor;
            byte[] frame = Frame(Wire.KindEvent, Wire.EvLeave, p);
            foreach (Client m in room.Members.ToArray()) Write(m, frame);
        }

        void Drop(Client c)
        {
            // The player leaves the room at once and the room goes when it empties. There is no
            // inactive-player or empty-room time to live, which Photon rooms can set to allow a
            // rejoin.
            if (c.Room != null) RemoveFromRoom(c);
            if (c.Authenticated && !c.Closed) Say("disconnected: " + c.UserId);
            m_Clients.Remove(c);
            Close(c);
        }

        // ---------------------------------------------------------------- sending

        static byte[] Frame(byte kind, byte code, Dictionary<byte, object> p)
        {
            WireMessage m = new WireMessage { Kind = kind, Code = code };
            if (p != null) m.Parameters = p;
            return Wire.Encode(m);
        }

        void Respond(Client c, byte code, short returnCode, string message, Dictionary<byte, object> p)
        {
            WireMessage m = new WireMessage { Kind = Wire.KindResponse, Code = code, ReturnCode = returnCode, DebugMessage = message };
            if (p != null) m.Parameters = p;
            Write(c, Wire.Encode(m));
        }

        void SendEvent(Client c, byte code, Dictionary<byte, object> p)
        {
            Write(c, Frame(Wire.KindEvent, code, p));
        }

        static void Write(Client c, byte[] frame)
        {
            if (c.Closed) return;
            try
            {
                lock (c.WriteLock) c.Stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                Close(c);
            }
        }

        static void Close(Client c)
        {
            c.Closed = true;
            try { c.Tcp.Close(); } catch (Exception) { }
        }
    }
}
