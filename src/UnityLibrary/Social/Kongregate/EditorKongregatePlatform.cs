namespace UnityLibrary.Social.Kongregate
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Editor kongregate platform.
    /// </summary>
    public sealed class EditorKongregatePlatform : IKongregatePlatform
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        string IKongregatePlatform.AccessToken
        {
            get
            {
                Debug.Log("EditorKongregatePlatform: Can not get access token due to EditorKongregatePlatform!");

                // Empty, never null, so code that forwards the token must cope with an empty
                // value.
                return string.Empty;
            }
        }

        /// <summary>
        /// Login the specified onComplete and onError.
        /// 
        /// onComplete - complete login action
        /// onError - error login action
        /// </summary>
        /// <param name="onComplete">On complete.</param>
        /// <param name="onError">On error.</param>
        void IKongregatePlatform.Login(System.Action onComplete, System.Action<KongregateErrorResult> onError)
        {
            // Neither onComplete nor onError fires, so a caller waiting on login gets no reply
            // either way.
            Debug.Log("EditorKongregatePlatform: Can not login due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="UnityLibrary.Social.Kongregate.EditorKongregatePlatform"/> is logged in.
        /// </summary>
        /// <value><c>true</c> if is logged in; otherwise, <c>false</c>.</value>
        bool IKongregatePlatform.IsLoggedIn
        {
            get
            {
                Debug.Log("EditorKongregatePlatform: Return false due to EditorKongregatePlatform!");

                // Always false, so login-gated paths stay off in the editor.
                return false;
            }
        }

        /// <summary>
        /// Gets the player profile.
        /// </summary>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        void IKongregatePlatform.GetPlayerProfile(System.Action<IKongregateProfile> onSuccess, System.Action<KongregateErrorResult> onError)
        {
            // onSuccess and onError are never called.
            Debug.Log("EditorKongregatePlatform: Can not get player's profile due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        void IKongregatePlatform.GetProfile(string userId, System.Action<IKongregateProfile> onSuccess, System.Action<KongregateErrorResult> onError)
        {
            Debug.Log("EditorKongregatePlatform: Can not get user's profile due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Gets the friends.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        void IKongregatePlatform.GetFriends(string userId, System.Action<IEnumerable<IKongregateProfile>> onSuccess, System.Action<KongregateErrorResult> onError)
        {
            // No friends list is delivered, not even an empty one.
            Debug.Log("EditorKongregatePlatform: Can not get user's friends' profiles due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Buys the item.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="onSuccess">On success.</param>
        /// <param name="onError">On error.</param>
        void IKongregatePlatform.BuyItem(string item, System.Action onSuccess, System.Action<KongregateErrorResult> onError)
        {
            // No purchase happens and neither callback fires, so the absence of an error must not
            // be read as success.
            Debug.Log("EditorKongregatePlatform: Can not buy item due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <param name="onGetItems">On get items.</param>
        void IKongregatePlatform.GetItems(System.Action<Dictionary<string, string>> onGetItems)
        {
            // onGetItems is never called, so no empty dictionary is delivered.
            Debug.Log("EditorKongregatePlatform: Can not get items due to EditorKongregatePlatform!");
        }

        /// <summary>
        /// Uses the item.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        void IKongregatePlatform.UseItem(string itemId)
        {
            // Has no effect beyond the log.
            Debug.Log("EditorKongregatePlatform: Can not use item due to EditorKongregatePlatform!");
        }
    }
}
