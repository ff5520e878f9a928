/*
 * Finds or creates a two-player PlayerIO room, then turns the room's server messages into a list
 * of RoomItem entries and game events. Connect lists rooms and either joins the first one with
 * fewer than two online users and no "Playing" room data key, or creates a new room. Each message
 * is dispatched by its type name to a handler that updates roomItems and raises
 * UpdateParticipation, OnGameStart, Lose or WinСonfirmation. IsAbortNeeded lets Disconnect cancel
 * a join that is still pending. ConfirmParticipation and WinLevel need the connection that
 * OnCreateJoinRoom stores, and LoadMultiplayerLevel uses the seed that StartGame stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace GoopEscape.Logic
{
    public class Multiplayer : IDisposable, IService, IViewerTarget
    {
        /// <summary>
        /// Replaced whenever the platform raises NewClient, so Connect always uses the latest
        /// client.
        /// </summary>
        private Client client;
        private Connection connection;
        /// <summary>
        /// Compared with the winner id in EndGame; a match is reported as a loss to the opponent
        /// named in the profile.
        /// </summary>
        private string fakeId = "123456";
        private const string ROOM_TYPE = "Room";
        private const int MAX_PLAYER_IN_ROOM = 2;
        private const int AVATAR_SIZE = 160;
        private string PLAYING_KEY = "Playing";

        /// <summary>
        /// Each event starts with an empty handler, so invoking it with no subscribers never hits a
        /// null delegate.
        /// </summary>
        public event Action<List<RoomItem>> UpdateParticipation = a => { };
        public event Action<RoomItem> Lose = a => { };
        public event Action WinСonfirmation = () => { };
        public event Action OnGameStart = () => { };
        public event Action OnFailedConnect = () => { };

        /// <summary>
        /// Set by Disconnect and cleared by Connect, so a join that completes after Disconnect is
        /// closed at once in OnCreateJoinRoom.
        /// </summary>
        public bool IsAbortNeeded;

        /// <summary>
        /// One entry per user id reported by the server; UpdateUsers replaces the list with a
        /// filtered copy.
        /// </summary>
        private List<RoomItem> roomItems = new List<RoomItem>();
        private int seedInt;
        private readonly ServerPlatform platform;

        /// <summary>
        /// Names must match the server's message type strings exactly, because incoming types are
        /// parsed by name and outgoing ones are sent as ToString().
        /// </summary>
        private enum MessageType
        {
            ConfirmPart,
            AllUsersID,
            UserData,
            StartGame,
            EndGame
        }

        public Multiplayer(ServerPlatform platform)
        {
            // With a null platform nothing is subscribed, and Dispose skips unsubscribing.
            if (platform == null) return;
            this.platform = platform;
            this.platform.NewClient += SetClient;
            // Takes the platform's current client now, so one is set even if NewClient never
            // fires.
            SetClient(this.platform.Client);
        }

        Type IViewerTarget.TargetType
        {
            get { return GetType(); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }

        Type IService.ServiceType
        {
            get { return GetType(); }
        }

        void IDisposable.Dispose()
        {
            Debug.Log("Multiplayer: disposed!");
            if (platform == null) return;
            platform.NewClient -= SetClient;
        }

        public List<RoomItem> RoomItems
        {
            get { return roomItems; }
        }

        /// <summary>
        /// Handler for platform.NewClient; it only swaps the reference and leaves any open
        /// connection alone.
        /// </summary>
        private void SetClient(Client client)
        {
            this.client = client;
        }

        /// <summary>
        /// Asks for up to 10 rooms of this type from offset 0. The result arrives asynchronously in
        /// OnListRooms, or in OnFailedRequest on failure.
        /// </summary>
        public void Connect()
        {
            IsAbortNeeded = false;
            client.Multiplayer.ListRooms(ROOM_TYPE, null, 10, 0, OnListRooms, OnFailedRequest);
        }

        /// <summary>
        /// Needs a connection from OnCreateJoinRoom; before the first join the field is null.
        /// </summary>
        public void ConfirmParticipation()
        {
            connection.Send(MessageType.ConfirmPart.ToString());
        }

        public void WinLevel()
        {
            connection.Send(MessageType.EndGame.ToString());
        }

        /// <summary>
        /// connection is not cleared here, so a join still in flight is caught by IsAbortNeeded in
        /// OnCreateJoinRoom.
        /// </summary>
        public void Disconnect()
        {
            roomItems.Clear();
            IsAbortNeeded = true;
            if (connection != null)
                connection.Disconnect();
        }

        private void OnListRooms(RoomInfo[] roomInfo)
        {
            // Example: room A has 2 online users and room B has 1 but carries "Playing", so
            // neither qualifies and a new room is created.
            var availableRoom =
                roomInfo.FirstOrDefault(r => r.OnlineUsers < MAX_PLAYER_IN_ROOM && !r.RoomData.ContainsKey(PLAYING_KEY));

            // The new room's id is the number of rooms listed; in the example above that is "2".
            if (availableRoom == null)
                client.Multiplayer.CreateJoinRoom(roomInfo.Length.ToString(), ROOM_TYPE, true, null, null,
                                                  OnCreateJoinRoom, OnFailedRequest);
            else
                client.Multiplayer.JoinRoom(availableRoom.Id, null, OnCreateJoinRoom, OnFailedRequest);
        }

        private void OnCreateJoinRoom(Connection connection)
        {
            // Stored even when aborting, so the field always points at the last connection
            // obtained.
            this.connection = connection;
            if (IsAbortNeeded)
            {
                connection.Disconnect();
                return;
            }

            // Only a non-aborted connection gets handlers; OnDisconnect removes them again.
            connection.OnMessage += OnMessage;
            connection.OnDisconnect += OnDisconnect;
        }

        private void OnMessage(object sender, Message message)
        {
            // Enum.Parse throws on a type name not in MessageType, and the switch has no default
            // branch.
            var messageType = (MessageType)Enum.Parse(typeof(MessageType), message.Type);
            switch (messageType)
            {
                case MessageType.ConfirmPart:
                    SetPlayerParticipation(message);
                    break;
                case MessageType.AllUsersID:
                    UpdateUsers(message);
                    break;
                case MessageType.UserData:
                    SetUserData(message);
                    break;
                case MessageType.StartGame:
                    StartGame(message);
                    break;
                case MessageType.EndGame:
                    EndGame(message);
                    break;
            }
        }

        /// <summary>
        /// Each string entry is a user id that has confirmed. Unknown ids are added already
        /// participating; known ones have their flag set to true.
        /// </summary>
        private void SetPlayerParticipation(Message message)
        {
            for (uint i = 0; i < message.Count; i++)
            {
                string id = message.GetString(i);
                var player = roomItems.FirstOrDefault(p => p.Id == id);
                if (player == null)
                {
                    roomItems.Add(new RoomItem(id, true));
                }
                else
                {
                    roomItems.FirstOrDefault(p => p.Id == id).Participation = true;
                }
            }

            EventSender.SendEvent(UpdateParticipation, roomItems);
        }

        /// <summary>
        /// The message carries the full current id list. New ids are added as not participating,
        /// and their UserData is requested. Ids not listed are dropped. Example: items [a, b] and
        /// message [b, c] adds c, sends UserData for c, and leaves [b, c].
        /// </summary>
        private void UpdateUsers(Message message)
        {
            var tempIDs = new List<string>();

            for (uint i = 0; i < message.Count; i++)
            {
                string id = message.GetString(i);
                tempIDs.Add(id);
                var player = roomItems.FirstOrDefault(p => p.Id == id);

                if (player == null)
                {
                    roomItems.Add(new RoomItem(id, false));
                    connection.Send(MessageType.UserData.ToString(), id);
                }
            }
            roomItems = roomItems.Where(p => tempIDs.Contains(p.Id)).ToList();

            EventSender.SendEvent(UpdateParticipation, roomItems);
        }

        private void SetUserData(Message message)
        {
            string userID = message.GetString(0);
            // The local id is the stored guest id with "guest" removed and cut to 13 characters,
            // e.g. "guestABCDEFGHIJKLMNOP" becomes "ABCDEFGHIJKLM". Data about the local user is
            // ignored.
            string playerId = PlayerPrefs.GetString("GuestId", string.Empty);
            playerId = playerId.Replace("guest", string.Empty);
            if (playerId.Length > 13)
                playerId = playerId.Remove(13);
            if (userID.Equals(playerId))
            {
                Debug.Log("My user = " + playerId);
                return;
            }
            var player = roomItems.FirstOrDefault(p => p.Id == userID);
            if (player == null) return;
            var random = new System.Random();
            string name = string.Empty;

            // One entry sets a random "Guest" name from 10000 to 99998 but leaves name empty. Two
            // entries give a name, and three add avatar image bytes, decoded into a 160×160
            // sprite. Any other count leaves the player unchanged.
            switch (message.Count)
            {
                case 1:
                    player.Name = "Guest" + random.Next(10000, 99999);
                    break;
                case 2:
                    player.Name = message.GetString(1);
                    name = player.Name;
                    break;
                case 3:
                    player.Name = message.GetString(1);
                    name = player.Name;
                    var tex = new Texture2D(AVATAR_SIZE, AVATAR_SIZE, TextureFormat.RGB24, true);
                    tex.LoadImage(message.GetByteArray(2));
                    player.Avatar = Sprite.Create(tex, new Rect(0, 0, AVATAR_SIZE, AVATAR_SIZE), Vector2.zero, AVATAR_SIZE);
                    break;
            }
            // The opponent name falls back to "Guest" when no name was sent or it equals the id,
            // so the one-entry case stores "Guest" rather than the random name.
            if (name == player.Id || name == string.Empty)
                name = "Guest";

            Container.Get<PlayerProfile>().OpponentName = name;
            EventSender.SendEvent(UpdateParticipation, roomItems);
        }

        private void StartGame(Message message)
        {
            var profile = Container.Get<PlayerProfile>();
            // A room holding only this one item gets a random AI name as the opponent.
            if (roomItems.Count == 1)
                profile.OpponentName = GetAiRandomName();
            OnGameStart();
            // The seed is stored after OnGameStart handlers run, so LoadMultiplayerLevel must be
            // called after this handler returns to use the new seed.
            seedInt = message.GetInt(0);
        }

        public void LoadMultiplayerLevel()
        {
            // The seed is handed over through a static field before the scene named "Multiplayer
            // level" loads.
            MultiplayerLevelInitializer.Seed = seedInt;
            Application.LoadLevel("Multiplayer level");
        }

        public string GetAiRandomName()
        {
            string[] rndNames = { "Alfred", "Peter", "Jonathan", "Tessa", "Jenny", "Marla" };
            // A new Random per call; Next's upper bound is exclusive, so every index of the six
            // names can be picked.
            var random = new System.Random();
            return rndNames[random.Next(0, rndNames.Length)];
        }

        private void EndGame(Message message)
        {
            var winnerID = message.GetString(0);
            // The winner is checked in order: fakeId, then the local user, then the other room
            // items.
            if (winnerID == fakeId)
            {
                var profile = Container.Get<PlayerProfile>();
                EventSender.SendEvent(Lose, new RoomItem(profile.OpponentName, true));
            }
            else if (client.ConnectUserId.Contains(winnerID))
            {
                EventSender.SendEvent(WinСonfirmation);
            }
            else
            {
                // An id not in roomItems yields a Lose event carrying null.
                var winner = roomItems.Where(i => i.Id == winnerID).FirstOrDefault();
                EventSender.SendEvent(Lose, winner);
            }
        }

        /// <summary>
        /// Unhooks handlers from the connection that closed (the sender), so a later room does not
        /// also feed this one.
        /// </summary>
        private void OnDisconnect(object sender, String message)
        {
            ((Connection)sender).OnMessage -= OnMessage;
            ((Connection)sender).OnDisconnect -= OnDisconnect;
        }

        /// <summary>
        /// Shared failure handler for listing, creating and joining rooms; it raises
        /// OnFailedConnect before logging.
        /// </summary>
        private void OnFailedRequest(PlayerIOError error)
        {
            OnFailedConnect();
            Debug.LogWarning(string.Format("Multiplayer error: {0}!", error.Message));
        }
    }
}
