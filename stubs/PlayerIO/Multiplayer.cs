// Stand-in for PlayerIO's multiplayer service and the game's room code on its server (not available here): rooms
// are held in the process. A room user's id is the user name with "guest" removed, cut to 13 characters. On a join
// the room sends everyone AllUsersID(id...), answers UserData(id) with UserData(id) (no name or picture known),
// starts with StartGame(seed) once two users are in or after 5 s for a lone user (RoomData then has "Playing"),
// and answers the first EndGame with EndGame(sender id) to everyone. A lone user's AI rival finishes 120 s after
// the start (the round's clock runs 1000 s after a 3 s countdown): unless the user's EndGame came first, the room
// then sends EndGame("123456"), the id the game reads as a loss to the AI. Messages arrive on later frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerIOClient
{
    /// <summary>The type of Client.Multiplayer.</summary>
    public class MultiplayerService
    {
        private readonly Client client;

        internal MultiplayerService(Client client)
        {
            this.client = client;
        }

        /// <summary>
        /// searchCriteria is ignored in this stub, so every room of the type is listed, whereas
        /// PlayerIO lists only rooms whose room data matches the criteria; errorCallback is never
        /// called here.
        /// </summary>
        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset,
            Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            EngineLoop.Post(() =>
            {
                var infos = Room.All.Where(r => r.Type == roomType).Skip(resultOffset).Take(resultLimit)
                    .Select(r => new RoomInfo(r.Id, r.Users.Count, r.Data));
                if (successCallback != null)
                    successCallback(infos.ToArray());
            });
        }

        /// <summary>
        /// visible, roomData and joinData are ignored in this stub. A room it creates starts with
        /// empty data and is listed even when visible is false. PlayerIO, by contrast, stores
        /// roomData when it creates the room and leaves rooms that are not visible out of
        /// ListRooms. errorCallback is never called here.
        /// </summary>
        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
            Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            EngineLoop.Post(() =>
            {
                var room = Room.All.FirstOrDefault(r => r.Id == roomId) ?? Room.Create(roomId, roomType);
                this.Join(room, successCallback);
            });
        }

        public void JoinRoom(string roomId, Dictionary<string, string> joinData, Callback<Connection> successCallback,
            Callback<PlayerIOError> errorCallback)
        {
            EngineLoop.Post(() =>
            {
                var room = Room.All.FirstOrDefault(r => r.Id == roomId);
                if (room == null)
                    PlayerIO.Fail(errorCallback, ErrorCode.UnknownRoom, "Unknown room " + roomId);
                else
                    this.Join(room, successCallback);
            });
        }

        // The room's first messages are posted, so they come after the caller has hooked its handlers.
        private void Join(Room room, Callback<Connection> successCallback)
        {
            var connection = room.Join(this.client.UserName);
            if (successCallback != null)
                successCallback(connection);
        }
    }

    public class RoomInfo
    {
        internal RoomInfo(string id, int onlineUsers, Dictionary<string, string> roomData)
        {
            this.Id = id;
            this.OnlineUsers = onlineUsers;
            this.RoomData = roomData;
        }

        public string Id { get; private set; }
        public int OnlineUsers { get; private set; }
        public Dictionary<string, string> RoomData { get; private set; }
    }

    public class Message
    {
        private readonly object[] values;

        internal Message(string type, object[] values)
        {
            this.Type = type;
            this.values = values;
        }

        public string Type { get; private set; }

        public uint Count
        {
            get { return (uint)this.values.Length; }
        }

        public string GetString(uint index) { return (string)this.values[index]; }
        public int GetInt(uint index) { return (int)this.values[index]; }
        public byte[] GetByteArray(uint index) { return (byte[])this.values[index]; }
    }

    public class Connection
    {
        private readonly Room room;
        private bool connected = true;

        internal Connection(Room room, string userId)
        {
            this.room = room;
            this.UserId = userId;
        }

        public event Action<object, Message> OnMessage;
        public event Action<object, string> OnDisconnect;

        internal string UserId { get; private set; }

        public void Send(string type, params object[] parameters)
        {
            if (this.connected)
                this.room.Receive(this, new Message(type, parameters));
        }

        public void Disconnect()
        {
            if (!this.connected)
                return;
            this.connected = false;
            this.room.Leave(this);
            EngineLoop.Post(() =>
            {
                if (this.OnDisconnect != null)
                    this.OnDisconnect(this, "Disconnected");
            });
        }

        internal void Deliver(Message message)
        {
            EngineLoop.Post(() =>
            {
                if (this.connected && this.OnMessage != null)
                    this.OnMessage(this, message);
            });
        }
    }

    internal class Room
    {
        private const float LONE_START_DELAY = 5f;
        private const float AI_RIVAL_TIME = 120f;
        private const string AI_RIVAL_ID = "123456";
        private const string PLAYING_KEY = "Playing";
        private const int SEEDS_SEED = 1;

        public static readonly List<Room> All = new List<Room>();
        private static System.Random seeds = new System.Random(SEEDS_SEED);

        public readonly List<Connection> Users = new List<Connection>();
        public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        private bool started;
        private bool ended;

        private Room(string id, string type)
        {
            this.Id = id;
            this.Type = type;
        }

        public string Id { get; private set; }
        public string Type { get; private set; }

        public static Room Create(string id, string type)
        {
            var room = new Room(id, type);
            All.Add(room);
            return room;
        }

        public static void Reset()
        {
            All.Clear();
            seeds = new System.Random(SEEDS_SEED);
        }

        public Connection Join(string userName)
        {
            var userId = userName.Replace("guest", string.Empty);
            if (userId.Length > 13)
                userId = userId.Remove(13);
            var connection = new Connection(this, userId);
            this.Users.Add(connection);
            this.SendAllUsers();
            if (this.Users.Count >= 2)
                this.Start();
            else
                EngineLoop.Post(() =>
                {
                    if (this.Users.Count == 1 && this.Users[0] == connection)
                        this.Start();
                }, LONE_START_DELAY);
            return connection;
        }

        public void Leave(Connection connection)
        {
            this.Users.Remove(connection);
            if (this.Users.Count == 0)
                All.Remove(this);
            else
                this.SendAllUsers();
        }

        public void Receive(Connection sender, Message message)
        {
            switch (message.Type)
            {
                case "UserData":
                    sender.Deliver(new Message("UserData", new object[] { message.GetString(0) }));
                    break;
                case "EndGame":
                    this.End(sender.UserId);
                    break;
            }
        }

        // The first to finish wins; a later end changes nothing.
        private void End(string winnerId)
        {
            if (this.ended)
                return;
            this.ended = true;
            this.SendAll("EndGame", winnerId);
        }

        private void Start()
        {
            if (this.started)
                return;
            this.started = true;
            this.Data[PLAYING_KEY] = "true";
            this.SendAll("StartGame", seeds.Next());
            if (this.Users.Count == 1)
                EngineLoop.Post(() => this.End(AI_RIVAL_ID), AI_RIVAL_TIME);
        }

        private void SendAllUsers()
        {
            this.SendAll("AllUsersID", this.Users.Select(u => (object)u.UserId).ToArray());
        }

        private void SendAll(string type, params object[] values)
        {
            foreach (var user in this.Users)
                user.Deliver(new Message(type, values));
        }
    }
}
