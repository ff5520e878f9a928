// Stand-in for the PlayerIO client and its game server (not available here): simple users, BigDB player objects
// and PayVault coins, kept per user as a JSON file under Application.persistentDataPath/PlayerIO. Every answer
// comes on a later frame through UnityEngine.EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace PlayerIOClient
{
    public delegate void Callback();

    public delegate void Callback<T>(T value);

    public enum ErrorCode { UnknownUser, InvalidPassword, UsernameTaken, NotEnoughCoins, UnknownRoom }

    public class PlayerIOError
    {
        public PlayerIOError(ErrorCode errorCode, string message)
        {
            this.ErrorCode = errorCode;
            this.Message = message;
        }

        public ErrorCode ErrorCode { get; private set; }
        public string Message { get; private set; }
    }

    public static class PlayerIO
    {
        public static class QuickConnect
        {
            /// <summary>
            /// gameId and playerInsightSegments are ignored. The password is compared as stored
            /// plain text in the user's file.
            /// </summary>
            public static void SimpleConnect(string gameId, string usernameOrEmail, string password,
                string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
            {
                EngineLoop.Post(() =>
                {
                    var user = UserStore.Load(usernameOrEmail);
                    if (user == null)
                        Fail(errorCallback, ErrorCode.UnknownUser, "Unknown user " + usernameOrEmail);
                    else if ((string)user["password"] != password)
                        Fail(errorCallback, ErrorCode.InvalidPassword, "Invalid password");
                    else if (successCallback != null)
                        successCallback(new Client(usernameOrEmail));
                });
            }

            /// <summary>
            /// Any username is accepted. email, captcha, extraData, partnerId and segments are
            /// ignored, and the new user starts with 0 coins and an empty player object.
            /// </summary>
            public static void SimpleRegister(string gameId, string username, string password, string email,
                string captchaKey, string captchaValue, Dictionary<string, string> extraData, string partnerId,
                string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
            {
                EngineLoop.Post(() =>
                {
                    if (UserStore.Load(username) != null)
                    {
                        Fail(errorCallback, ErrorCode.UsernameTaken, "Username taken: " + username);
                        return;
                    }
                    UserStore.Save(username, new JsonObject { ["password"] = password, ["coins"] = 0, ["player"] = new JsonObject() });
                    if (successCallback != null)
                        successCallback(new Client(username));
                });
            }
        }

        /// <summary>Stand-in only (tests): forgets every room held in the process and restarts the seeds.</summary>
        public static void ResetRooms()
        {
            Room.Reset();
        }

        internal static void Fail(Callback<PlayerIOError> errorCallback, ErrorCode code, string message)
        {
            if (errorCallback != null)
                errorCallback(new PlayerIOError(code, message));
        }
    }

    public class Client
    {
        internal Client(string userName)
        {
            this.UserName = userName;
            this.ConnectUserId = "simple" + userName;
            this.BigDB = new BigDB(userName);
            this.PayVault = new PayVault(userName);
            this.Multiplayer = new MultiplayerService(this);
        }

        internal string UserName { get; private set; }
        public string ConnectUserId { get; private set; }
        public BigDB BigDB { get; private set; }
        public PayVault PayVault { get; private set; }
        public MultiplayerService Multiplayer { get; private set; }
    }

    public class PayVault
    {
        private readonly string userName;

        internal PayVault(string userName)
        {
            this.userName = userName;
        }

        /// <summary>The balance as of the last Refresh, Credit or Debit.</summary>
        public int Coins { get; private set; }

        public void Refresh(Callback successCallback)
        {
            EngineLoop.Post(() =>
            {
                this.Coins = (int)UserStore.Load(this.userName)["coins"];
                if (successCallback != null)
                    successCallback();
            });
        }

        /// <summary>
        /// reason is ignored and no payment history is kept. Only the user file's coin count
        /// changes.
        /// </summary>
        public void Credit(uint amount, string reason, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            this.Change((int)amount, successCallback, errorCallback);
        }

        public void Debit(uint amount, string reason, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            this.Change(-(int)amount, successCallback, errorCallback);
        }

        private void Change(int amount, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            EngineLoop.Post(() =>
            {
                var user = UserStore.Load(this.userName);
                var coins = (int)user["coins"] + amount;
                if (coins < 0)
                {
                    PlayerIO.Fail(errorCallback, ErrorCode.NotEnoughCoins, "Not enough coins");
                    return;
                }
                user["coins"] = coins;
                UserStore.Save(this.userName, user);
                this.Coins = coins;
                if (successCallback != null)
                    successCallback();
            });
        }
    }

    /// <summary>One JSON file per user: {"password": ..., "coins": n, "player": {...}}.</summary>
    internal static class UserStore
    {
        private static string PathOf(string userName)
        {
            return Path.Combine(Application.persistentDataPath, "PlayerIO", Uri.EscapeDataString(userName) + ".json");
        }

        public static JsonObject Load(string userName)
        {
            var path = PathOf(userName);
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : null;
        }

        public static void Save(string userName, JsonObject user)
        {
            var path = PathOf(userName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, user.ToJsonString());
        }
    }
}
