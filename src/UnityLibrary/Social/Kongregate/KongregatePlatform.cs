/*
 * Implements IKongregatePlatform on top of KongregateLoader and the Kongregate HTTP API. Login has
 * to run first: it finds or creates the loader object, subscribes to its LoggedIn event and asks
 * the page to start the API. OnLoggedIn then stores the user id, name and game token that the
 * later calls use. Profile and friend lookups go through LoadUserInfo, which fetches JSON with the
 * shared loader factory and passes on only replies whose success flag is true. BuyItem, GetItems
 * and UseItem do nothing before login and call none of their callbacks.
 */
namespace UnityLibrary.Social.Kongregate
{
    using Boomlagoon.JSON;
    using UnityLibrary.Additions;
    using UnityLibrary.Loaders;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

public sealed class KongregatePlatform : IKongregatePlatform
    {
        /// <summary>
        /// Page scripts send their messages to an object with this exact name, and a loader created
        /// in Login is given it.
        /// </summary>
        private const string KONGREGATE_LOADER_GO = "KongregateLoader";
        private const string KONGREGATE_LOADER_METHOD = "OnKongregateAPILoaded";
        /// <summary>
        /// friends=true makes the reply include friend_ids, which GetFriends reads.
        /// </summary>
        private const string USER_INFO_URL = "http://api.kongregate.com/api/user_info.json?user_id={0}&friends=true";
        /// <summary>
        /// User ids are appended as a comma-separated list by GetFriends.
        /// </summary>
        private const string USERS_INFO_URL = "http://api.kongregate.com/api/user_info.json?user_ids=";
        private const string FRIENDS_IDS_KEY = "friend_ids";
        private const string USERS_KEY = "users";

        private const string GET_ITEMS_URL = "http://api.kongregate.com/api/user_items.json?api_key={0}&user_id={1}";
        private const string USE_ITEM_URL = "http://api.kongregate.com/api/use_item.json?api_key={0}&game_auth_token={1}&user_id={2}&id={3}";
        private const string ITEMS_KEY = "items";
        private const string ID_KEY = "id";
        private const string IDENTIFIER_KEY = "identifier";
        private const string SUCCESS_KEY = "success";

        private KongregateLoader kongregateLoader;
        private bool isLoggedIn = false;

        private Action onLoginComplete = () => { };

        private string userId = string.Empty;
        private string username = string.Empty;
        private string accessToken = string.Empty;
        private string apiKey = string.Empty;

        /// <summary>
        /// The api key is used only to build the item URLs in GetItems and UseItem.
        /// </summary>
        public KongregatePlatform(string apiKey)
        {
            this.apiKey = apiKey;
        }

        string IKongregatePlatform.AccessToken
        {
            get { return accessToken; }
        }

        void IKongregatePlatform.Login(Action onComplete, Action<KongregateErrorResult> onError)
        {
            Debug.Log("KongregatePlatform: Trying load Kongregate API...");
            // An existing loader in the scene is reused; otherwise a new one is created and kept
            // alive across scene loads, because page callbacks can arrive later.
            kongregateLoader = GameObject.FindObjectOfType<KongregateLoader>();
            if (kongregateLoader == null)
            {
                kongregateLoader = new GameObject(KONGREGATE_LOADER_GO).AddComponent<KongregateLoader>();
                GameObject.DontDestroyOnLoad(kongregateLoader);
            }
            // OnLoggedIn removes this subscription itself when the first LoggedIn event arrives.
            kongregateLoader.LoggedIn += OnLoggedIn;
            onLoginComplete = onComplete;
            // The typeof guard means that outside a Kongregate page nothing is called and
            // onComplete never fires; onError is not used here.
            Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('KongregateLoader', 'OnKongregateAPILoaded');};");
        }

        bool IKongregatePlatform.IsLoggedIn
        {
            get { return isLoggedIn; }
        }

        void IKongregatePlatform.GetPlayerProfile(Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError)
        {
            // Uses the userId that OnLoggedIn stored.
            GetProfile(userId, onSuccess, onError);
        }

        void IKongregatePlatform.GetProfile(string userId, Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError)
        {
            GetProfile(userId, onSuccess, onError);
        }

        void IKongregatePlatform.GetFriends(string userId, Action<IEnumerable<IKongregateProfile>> onSuccess, Action<KongregateErrorResult> onError)
        {
            // Makes two requests in a row: the user's own info with friend ids, then one batched
            // request for all friends, so friend_ids [1,2] becomes user_ids=1,2. A failure in
            // either step goes to onError.
            LoadUserInfo(string.Format(USER_INFO_URL, userId), (JSONObject userInfo) =>
                {
                    List<string> friendsIds = new List<string>();
                    foreach (var friendId in userInfo.GetArray(FRIENDS_IDS_KEY))
                    {
                        friendsIds.Add(friendId.ToString());
                    }

                    LoadUserInfo(USERS_INFO_URL + string.Join(",", friendsIds.ToArray()), (JSONObject usersInfo) =>
                        {
                            List<IKongregateProfile> friends = new List<IKongregateProfile>();
                            foreach (var user in usersInfo.GetArray(USERS_KEY))
                            {
                                // Each entry is turned back into text and parsed again, because
                                // KongregateProfile takes a JSONObject.
                                friends.Add(new KongregateProfile(JSONObject.Parse(user.ToString())));
                            }

                            EventSender.SendEvent(onSuccess, friends);
                        }, onError);
                }, onError);
        }

        void IKongregatePlatform.BuyItem(string itemId, Action onSuccess, Action<KongregateErrorResult> onError)
        {
            // Without login neither callback runs.
            if (isLoggedIn)
            {
                kongregateLoader.PurchaseItem(itemId, onSuccess, onError);
            }
        }

        /// <summary>
        /// Builds a map from item id to identifier, so an item with id 7 and identifier sword gives
        /// "7" to "sword". A missing or unparsable reply gives an empty map, and Dictionary.Add
        /// throws if two items share an id.
        /// </summary>
        void IKongregatePlatform.GetItems(Action<Dictionary<string, string>> onGetItems)
        {
            if (isLoggedIn)
            {
                WWW getItemsLoader = new WWW(string.Format(GET_ITEMS_URL, apiKey, userId));
                LoadersFactory.Instance.GetLoader().Load(getItemsLoader, (WWW data) =>
                    {
                        JSONObject jsonData = JSONObject.Parse(data.text);
                        Dictionary<string, string> dict = new Dictionary<string, string>();

                        if (jsonData == null || jsonData.GetArray(ITEMS_KEY) == null)
                        {
                            EventSender.SendEvent(onGetItems, dict);
                            return;
                        }

                        foreach (var item in jsonData.GetArray(ITEMS_KEY))
                        {
                            JSONObject jsonItem = JSONObject.Parse(item.ToString());
                            dict.Add(((int)jsonItem.GetNumber(ID_KEY)).ToString(), jsonItem.GetString(IDENTIFIER_KEY));
                        }

                        EventSender.SendEvent(onGetItems, dict);
                    });
            }
        }

        void IKongregatePlatform.UseItem(string itemId)
        {
            if (isLoggedIn)
            {
                // Uses the game auth token saved at login; the reply is ignored.
                WWW useItemLoader = new WWW(string.Format(USE_ITEM_URL, apiKey, accessToken, userId, itemId));
                LoadersFactory.Instance.GetLoader().Load(useItemLoader, (WWW data) =>
                    {
                    });
            }
        }

        /// <summary>
        /// The fields are stored before onLoginComplete is raised, so its handlers already see
        /// IsLoggedIn as true and can read AccessToken.
        /// </summary>
        private void OnLoggedIn(KongregateLoader.LoginData data)
        {
            kongregateLoader.LoggedIn -= OnLoggedIn;
            isLoggedIn = true;
            userId = data.UserId;
            username = data.Username;
            accessToken = data.GameAccessToken;
            EventSender.SendEvent(onLoginComplete);

            Debug.Log(string.Format("KongregatePlatform: logined: user id = {0}, username = {1}", userId, username));
        }

        /// <summary>
        /// The parameter hides the userId field, so the id passed in is the one looked up.
        /// </summary>
        private void GetProfile(string userId, Action<IKongregateProfile> onSuccess, Action<KongregateErrorResult> onError)
        {
            LoadUserInfo(string.Format(USER_INFO_URL, userId), (JSONObject userInfo) =>
                {
                    EventSender.SendEvent(onSuccess, new KongregateProfile(userInfo));
                }, onError);
        }

        /// <summary>
        /// Loads a user info reply; onLoaded gets it when it says success, otherwise onError gets why.
        /// </summary>
        private static void LoadUserInfo(string url, Action<JSONObject> onLoaded, Action<KongregateErrorResult> onError)
        {
            WWW userInfoLoader = new WWW(url);
            LoadersFactory.Instance.GetLoader().Load(userInfoLoader, (WWW data) =>
                {
                    // The body is parsed only when there is no transport error text.
                    JSONObject jsonData = string.IsNullOrEmpty(data.error) ? JSONObject.Parse(data.text) : null;
                    if (jsonData != null && jsonData.GetBoolean(SUCCESS_KEY))
                    {
                        EventSender.SendEvent(onLoaded, jsonData);
                        return;
                    }

                    // When the error text is null, meaning the reply came back but had no success
                    // flag or could not be parsed, the reason reads unsuccessful reply.
                    string error = string.Format("KongregatePlatform: failed load {0} due to {1}", url, data.error ?? "unsuccessful reply");
                    Debug.LogWarning(error);
                    EventSender.SendEvent(onError, new KongregateErrorResult(error));
                });
        }
    }
}
