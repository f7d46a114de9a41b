/*
 * Keeps one multiplayer room in sync with a Firebase Realtime Database tree under
 * production_db/{gate}/rooms, where each room node holds a RoomModel and a players child keyed by
 * player id. A host calls createARoom, which writes the room, then joins it and raises the shared
 * count. A joiner sets roomListener through setRoomListener and calls joinRoom. Every change to
 * the players node goes through RoomPlayers_ValueChanged into handlePlayerChanged. There the host
 * accepts or rejects joiners by rewriting their player_status, and both sides copy accepted
 * players into playerDict. finish drops that dictionary and both event subscriptions.
 */
using Assets.Scripts.Database.Model;
using Database.MQueue;
using Firebase.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public class Room
    {
        /// <summary>
        /// Format string filled with the gate, so each gate has its own rooms subtree and its own
        /// count node under it.
        /// </summary>
        public const string TAG_ROOM = "production_db/{0}/rooms";

        public const string TAG_PLAYER = "players";

        public const string TAG_ROOM_ID_TEST = "room_test_001";

        /// <summary>
        /// Last value seen on the count node, kept by RoomCountRef_ValueChanged; createARoom
        /// derives the next count from it.
        /// </summary>
        private int totalRoomCount = 0;

        /// <summary>
        /// Static, so the players handlers of every Room instance share one lock and never run at
        /// the same time.
        /// </summary>
        private static readonly object obj = new object();

        public string roomId = string.Empty;

        private int player_count = 0;

        public RoomModel roomInfo;

        public DBPlayer player;

        private DatabaseReference roomRef;

        private DatabaseReference roomCountRef;

        private DatabaseReference roomPlayerRef;

        /// <summary>
        /// Set to true only by createARoom; together with the record's key it picks the branch of
        /// handlePlayerChanged for each player record.
        /// </summary>
        private bool isHost;

        /// <summary>
        /// Receives onJoinedRoom and onBeRemovedRoom on a joiner; it is assigned only through
        /// setRoomListener.
        /// </summary>
        private IRoom roomListener;

        public string gate;

        /// <summary>
        /// Local copy of the players accepted into the room, keyed by player id; its Count is what
        /// the host compares with max_player and writes as player_count.
        /// </summary>
        public ConcurrentDictionary<string, DBPlayer> playerDict;
        public Room(string _gate, bool createdRoom = false)
        {
            this.gate = _gate;

            roomRef = FirebaseDatabase.DefaultInstance.GetReference(string.Format(TAG_ROOM, _gate));

            playerDict = new ConcurrentDictionary<string, DBPlayer>();

            roomCountRef = FirebaseDatabase.DefaultInstance.GetReference(String.Format(TAG_ROOM, gate) + "/count");

            // Subscribing in the constructor tracks the count from the moment the Room exists;
            // finish removes this handler again.
            roomCountRef.ValueChanged += RoomCountRef_ValueChanged;

            roomInfo = new RoomModel();

            player = new DBPlayer();

            // Default 
            player.player_name = PlayerPrefs.GetString(DeviceModel.KEY_DEVICE_DISPLAY_NAME, "VELDANIA Player");

            // This id is the child key used under players and is compared with each snapshot key
            // in handlePlayerChanged to tell this device's own record from others.
            player.player_id = PlayerPrefs.GetString(DeviceModel.KEY_DEVICE, "player_id");
        }

        private void RoomCountRef_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (e.Snapshot != null && e.Snapshot.Value != null)
            {
                // A missing node resets the cache to 0; a value that is not an integer makes
                // int.Parse throw inside the event handler.
                totalRoomCount = int.Parse(e.Snapshot.Value.ToString());
            }
            else
            {
                totalRoomCount = 0;
            }

            Debug.LogFormat("_count = {0}", totalRoomCount);
        }

        public static string generateRoomId(string id)
        {
            // Joins the player id with DeviceModel's increment number; for id abc and number 7
            // this gives Room_abc_index_7.
            return string.Format("Room_{0}_index_{1}", id, DeviceModel.generateIncrementNumber());
        }

        public void createARoom(IRoom listener)
        {
            string id = player.player_id;

            isHost = true;

            // Status 2 is what handlePlayerChanged treats as an accepted member, so the host
            // starts out already admitted.
            player.player_status = 2;
            player.is_host = 1;

            string roomId = generateRoomId(id);

            // Serialized before the write, so the room node gets roomInfo's current field values,
            // defaults included.
            String json = JsonUtility.ToJson(roomInfo);

            roomRef.Child(roomId).SetRawJsonValueAsync(json).ContinueWith(task =>
            {
                if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
                {
                    // The host's player record is added only after the room node write has
                    // succeeded.
                    this.joinRoom(roomId, id, listener);
                    // Stores the cached totalRoomCount plus one instead of adding to the
                    // transaction's own data; a cached 4 stores 5.
                    roomCountRef.RunTransaction(data =>
                    {
                        int count = this.totalRoomCount + 1;
                        data.Value = count;
                        return TransactionResult.Success(data);
                    }).ContinueWith(task2 =>
                    {
                    });
                }
            });
        }

        public void joinRoom(string roomId, string devId, IRoom listener)
        {
            this.roomId = roomId;
            // The player is serialized at this point, so status changes made after this call are
            // not part of this write.
            string jsonPlayer = JsonUtility.ToJson(player);
            roomPlayerRef = roomRef.Child(roomId).Child(TAG_PLAYER);

            // Each ValueChanged event carries the whole players node, so every change makes
            // handlePlayerChanged look at every player again.
            roomPlayerRef.ValueChanged += RoomPlayers_ValueChanged;
            if (!isHost)
            {
                Debug.LogFormat("joinRoom: {0} - {1}", roomId, devId);
            }

            // Only the host reports back through the listener argument; a joiner hears of
            // acceptance later through roomListener, once the host rewrites its status to 2.
            roomPlayerRef.Child(devId).SetRawJsonValueAsync(jsonPlayer).ContinueWith(task =>
            {
                if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled && isHost && listener != null)
                {
                    Debug.LogFormat("create new room successfully: {0}", roomId);
                    listener.onCreatedRoom(this);
                }
            });
        }

        private void RoomPlayers_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            lock (obj)
            {
                if (e.Snapshot != null)
                {
                    handlePlayerChanged(e.Snapshot);
                }
            }
        }

        internal void AddPlayer(DBPlayer player)
        {
            updatePlayerDictionary(player.player_id, player);
        }

        /// <summary>
        /// Sorts each child record into one of four cases: host and another player, host and its
        /// own record, joiner and its own record, or joiner and another player.
        /// </summary>
        private void handlePlayerChanged(DataSnapshot snapshot)
        {
            var chidren = snapshot.Children;
            foreach (DataSnapshot item in chidren)
            {
                DBPlayer tmpPlayer = null;
                tmpPlayer = JsonUtility.FromJson<DBPlayer>(item.GetRawJsonValue());

                Debug.LogFormat("tmpPlayer = {0} ", tmpPlayer.player_id);
                string key = item.Key;

                if (!key.Equals(player.player_id) && isHost)
                {
                    // is host and it is not my player object
                    handleJoiner(key, tmpPlayer);
                }
                else if (isHost && key.Equals(player.player_id))
                {
                    // With host object belonged, Just update player information for key playerId
                    // Update My player object
                    player = updatePlayerDictionary(key, tmpPlayer);
                }
                else if (!isHost && key.Equals(player.player_id))
                {
                    Debug.LogFormat("tmpPlayer222 = {0} ", player.player_id);
                    // not host, It is my player object
                    if (tmpPlayer.player_status == 2 && roomListener != null)
                    {
                        // Because every change replays all records, this guard makes onJoinedRoom
                        // fire only on the first snapshot where this device's status is 2.
                        bool alreadyJoined = player.player_status == 2;
                        player = updatePlayerDictionary(key, tmpPlayer);
                        // just joined room successfully, 
                        if (!alreadyJoined)
                        {
                            roomListener.onJoinedRoom(this);
                        }
                    }
                    else if (tmpPlayer.player_status == 3 && roomListener != null)
                    {
                        // rejected by the host
                        roomListener.onBeRemovedRoom(this);
                    }
                }
                else
                {
                    // Update for other joiner
                    Debug.LogFormat("rrrrrrrrr player_status = {0}, id = {1} ",tmpPlayer.player_status, tmpPlayer.player_id);
                    // A joiner stores other players only once they are accepted; records with any
                    // other status are ignored.
                    if (tmpPlayer.player_status == 2)
                    {
                        updatePlayerDictionary(key, tmpPlayer);
                    }
                }
            }
        }

        private void updateJoinerStatusFromHost(string key, DBPlayer joiner, int status)
        {
            // Changes the record that was passed in, so the same instance is both serialized and
            // stored in playerDict.
            joiner.player_status = status;
            string jsonTmp = JsonUtility.ToJson(joiner);
            if (status == 2)
            {
                // Adding the accepted player at once means playerDict.Count already counts them if
                // another snapshot arrives before the write completes.
                updatePlayerDictionary(key, joiner);
            }
            // This write changes the players node again, so handlePlayerChanged runs once more for
            // this joiner, now seeing status 2 or 3.
            roomPlayerRef.Child(joiner.player_id).SetRawJsonValueAsync(jsonTmp).ContinueWith(task =>
            {
                if (task.IsCompleted)
                {
                    if (status == 2)
                    {
                        updatePlayerDictionary(key, joiner);
                        // update player_count
                        roomRef.Child(this.roomId).Child("player_count").RunTransaction(data =>
                        {
                            // player_count is taken from the local dictionary size; the host plus
                            // one accepted joiner gives 2.
                            data.Value = playerDict.Count;
                            return TransactionResult.Success(data);
                        }).ContinueWith(task2 =>
                        {
                        });
                    }
                    else if (status == 3)
                    {
                        // Remove Rejected Player
                        roomPlayerRef.Child(joiner.player_id).RemoveValueAsync();
                    }
                }
            });
        }

        /// <summary>
        /// Decides on a joiner's record seen by the host. Below max_player, a joiner with status 1
        /// is set to 2. At or above it, existing members are refreshed and any other record is set
        /// to 3, which also removes it.
        /// </summary>
        private void handleJoiner(string key, DBPlayer joiner)
        {
            int roomSize = playerDict.Count;
            Debug.LogFormat("room size = {0}, max_player = {1}", roomSize, roomInfo.max_player);
            // With max_player 2: the host alone gives roomSize 1, so a joiner with status 1 is
            // accepted; a third player then sees roomSize 2, is not in playerDict and gets status
            // 3.
            if (roomSize < roomInfo.max_player)
            {
                // Room not full
                if (joiner.player_status == 1)
                {
                    this.updateJoinerStatusFromHost(key, joiner, 2);
                    Debug.LogFormat("{0} has joined my Room, accepted, playerId = {1}", joiner.player_name, key);
                }
            }
            else
            {
                Debug.LogFormat("Room is Full, rejected, playerId = {0}", joiner.player_name);
                // Room Is Full
                DBPlayer tmp = null;
                // When the room is full, a record already in playerDict belongs to an accepted
                // member and is only refreshed.
                if (playerDict.TryGetValue(key, out tmp))
                {
                    // update Member
                    updatePlayerDictionary(key, joiner);
                }
                else
                {
                    // reject the player
                    this.updateJoinerStatusFromHost(key, joiner, 3);
                }
            }
        }

        /// <summary>
        /// Replaces any entry for player_id with newPlayer and returns the instance now stored,
        /// which callers keep as their current player.
        /// </summary>
        private DBPlayer updatePlayerDictionary(string player_id, DBPlayer newPlayer)
        {
            DBPlayer oldPlayer = null;
            if (playerDict.TryRemove(player_id, out oldPlayer))
            {
                // remove
            }
            // With the key removed first, AddOrUpdate normally adds newPlayer and returns it;
            // updateValueFactory runs only if another thread re-added the key in between, and then
            // a copy of that entry is stored.
            return playerDict.AddOrUpdate(player_id, newPlayer, updateValueFactory);
        }

        /// <summary>
        /// Returns this so the call can be chained, for example on a new Room before joinRoom.
        /// </summary>
        public Room setRoomListener(IRoom listener)
        {
            this.roomListener = listener;
            return this;
        }

        private DBPlayer updateValueFactory(string playerId, DBPlayer oldPlayer)
        {
            return new DBPlayer(oldPlayer);
        }

        /// <summary>
        /// Clears local membership and detaches both handlers; the room node, its player records
        /// and the count in the database are left as they are.
        /// </summary>
        public void finish()
        {
            IEnumerable<string> keys = playerDict.Keys;

            foreach (string key in keys)
            {
                DBPlayer tmp = null;
                if (playerDict.TryRemove(key, out tmp))
                {
                    Debug.Log("remove all player");
                }
            }

            // clear memmory
            playerDict.Clear();

            if (this.roomCountRef != null)
            {
                roomCountRef.ValueChanged -= this.RoomCountRef_ValueChanged;
            }

            if (this.roomPlayerRef != null)
            {
                this.roomPlayerRef.ValueChanged -= this.RoomPlayers_ValueChanged;
            }
        }
    }
}
