/*
 * Turns JSON strings from Facebook responses into FacebookProfile lists, single profiles, a
 * picture URL or FacebookRequestData flags. Each method parses with MiniJSON's Json.Deserialize,
 * expects an object at the top level, and reads a few known keys from it. When the shape doesn't
 * match, the method logs a warning and returns an empty list, an empty string or null. Profile
 * builders compare each id with FB.UserId and pass the two opposite results as the third and
 * fourth FacebookProfile constructor arguments. The class holds no state except the key constants.
 */
namespace UnityLibrary.Social.Facebook {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Facebook.MiniJSON;

    /// <summary>
    /// Json deserialization from facebook.
    /// </summary>
    public static class FacebookUtil {
        /// <summary>
        /// Field names read from the parsed dictionaries; renaming one changes which response field
        /// every method that uses it looks up.
        /// </summary>
        const string DataKey = "data";
        const string UrlKey = "url";
        const string IdKey = "id";
        const string NameKey = "name";
        const string ScoreKey = "score";
        const string UserKey = "user";
        const string CancelledKey = "cancelled";
        const string RequestKey = "request";
        const string InstalledKey = "installed";
        const string LoggedInKey = "is_logged_in";

        /// <summary>
        /// Read only by the invite parser, and only after the request key has been found.
        /// </summary>
        const string InviteToKey = "to";

        /// <summary>
        /// Deserializes the leaderboard.
        /// </summary>
        /// <returns>The leaderboard.</returns>
        /// <param name="json">Json.</param>
        public static IEnumerable<FacebookProfile> DeserializeLeaderboard(string json)
        {
            // The as-cast gives null when the text is not a JSON object, for example an array or
            // unparsable input, and that sends control to the warning at the end.
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = null;

                // The same objects variable is reused as the out target for every later lookup, so
                // its value always comes from the most recent TryGetValue.
                if (dictionary.TryGetValue(DataKey, out objects))
                {
                    var scorelist = objects as List<object>;

                    // A data value that is not a list leads to the warning; an empty list returns
                    // an empty profile list with no warning.
                    if (scorelist != null)
                    {
                        List<FacebookProfile> profiles = new List<FacebookProfile> ();

                        foreach (object o in scorelist)
                        {
                            var data = o as Dictionary<string, object>;

                            if (data == null)
                                continue;

                            // These defaults stand when a key is missing. int.TryParse also leaves
                            // score at 0 on failure, so "12.5" or "abc" gives 0.
                            int score = 0;
                            string id = string.Empty;
                            string name = string.Empty;

                            if (data.TryGetValue(ScoreKey, out objects))
                            {
                                int.TryParse(objects.ToString(), out score);
                            }

                            if (data.TryGetValue(UserKey, out objects))
                            {
                                // An entry whose user value is not an object is skipped entirely;
                                // an entry with no user key keeps empty id and name and is dropped
                                // by the check below.
                                var userData = objects as Dictionary<string, object>;

                                if (userData == null)
                                    continue;

                                if (userData.TryGetValue(IdKey, out objects))
                                {
                                    id = objects.ToString();
                                }

                                if (userData.TryGetValue(NameKey, out objects))
                                {
                                    name = objects.ToString();
                                }
                            }

                            // Entries with no id or name are dropped without a warning, so the
                            // result can be shorter than the data array.
                            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
                                continue;

                            // Example: with FB.UserId "42" and id "42", the two flags are false
                            // and true; any other id gives true and false.
                            profiles.Add(new FacebookProfile(name, id, !FB.UserId.Equals(id), FB.UserId.Equals(id), score));
                        }

                        // Returned even when every entry was skipped; the warning below is only
                        // for a bad overall shape.
                        return profiles;
                    }
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed deserialize leaderboards!");

            return new List<FacebookProfile>();
        }

        /// <summary>
        /// Deserializes the app friends.
        /// </summary>
        /// <returns>The app friends.</returns>
        /// <param name="json">Json.</param>
        public static IEnumerable<FacebookProfile> DeserializeAppFriends(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = null;

                if (dictionary.TryGetValue(DataKey, out objects))
                {
                    var friendlist = objects as List<object>;

                    if (friendlist != null)
                    {
                        List<FacebookProfile> profiles = new List<FacebookProfile>();

                        foreach (object o in friendlist)
                        {
                            var data = o as Dictionary<string, object>;

                            if (data == null)
                                continue;

                            string id = string.Empty;
                            string name = string.Empty;
                            // Stays false unless the installed value parses, so friends without
                            // that key are never added.
                            bool installed = false;

                            if (data.TryGetValue(IdKey, out objects))
                            {
                                id = objects.ToString();
                            }

                            if (data.TryGetValue(NameKey, out objects))
                            {
                                name = objects.ToString();
                            }

                            if (data.TryGetValue(InstalledKey, out objects))
                            {
                                // MiniJSON gives a JSON true as a bool whose ToString is "True",
                                // which bool.TryParse accepts; "false" parses too but is not
                                // added.
                                if (bool.TryParse(objects.ToString(), out installed))
                                {
                                    if (installed)
                                    {
                                        // Unlike the leaderboard, this does not filter empty id or
                                        // name, so such friends are added with empty strings.
                                        // Score is always 0 here.
                                        profiles.Add(new FacebookProfile(name, id, !FB.UserId.Equals(id), FB.UserId.Equals(id), 0));
                                    }
                                }
                            }
                        }

                        return profiles;
                    }
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize user friends!");

            return new List<FacebookProfile>();
        }

        /// <summary>
        /// Deserializes the picture URL.
        /// </summary>
        /// <returns>The picture URL.</returns>
        /// <param name="json">Json.</param>
        public static string DeserializePictureUrl(string json)
        {
            object objects = null;

            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            // The data value must itself be an object holding url; a missing key or any other
            // shape falls through to the warning.
            if (dictionary != null && dictionary.TryGetValue(DataKey, out objects))
            {
                var data = objects as Dictionary<string, object>;

                if (data != null)
                {
                    object url = string.Empty;

                    if (data.TryGetValue(UrlKey, out url))
                    {
                        return url.ToString();
                    }
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize picture url!");
            
            // An empty string means failure, which callers cannot tell apart from a url value that
            // is itself empty.
            return string.Empty;
        }

        /// <summary>
        /// Deserializes the facebook invite response.
        /// </summary>
        /// <returns>The facebook invite response.</returns>
        /// <param name="json">Json.</param>
        public static FacebookRequestData DeserializeFacebookInviteResponse(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                // The initial 0 is overwritten by every TryGetValue and never read.
                object objects = 0;

                // The request key is checked first, so a response with both request and cancelled
                // counts as a success.
                if (dictionary.TryGetValue(RequestKey, out objects))
                {
                    // The same (false, true) pattern that the other parsers use for success; the
                    // cancelled branch uses (true, false).
                    var response = new FacebookRequestData(false, true);

                    // The result is ignored: when "to" is missing, objects becomes null, ids is
                    // null and Ids keeps whatever the constructor set.
                    dictionary.TryGetValue(InviteToKey, out objects);

                    var ids = objects as List<object>;

                    if (ids != null)
                    {
                        // Each recipient id is parsed from its string form as a double; a
                        // non-numeric entry makes double.Parse throw FormatException, which is not
                        // caught here.
                        response.Ids = ids.Select(id => double.Parse(id.ToString())).ToList();
                    }

                    return response;
                }
                else if (dictionary.TryGetValue(CancelledKey, out objects))
                {
                    return new FacebookRequestData(true, false);
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize facebook request!");

            // Null means neither request nor cancelled was present, or the text was not an object;
            // callers must check for it.
            return null;
        }

        /// <summary>
        /// Deserializes the facebook payment response.
        /// </summary>
        /// <returns>The facebook payment response.</returns>
        /// <param name="json">Json.</param>
        public static FacebookRequestData DeserializeFacebookPaymentResponse(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = 0;

                // Only the presence of error_code matters, whatever its value; any other object,
                // even {}, is treated as success.
                if (dictionary.TryGetValue("error_code", out objects))
                {
                    return new FacebookRequestData(true, false);
                }
                else
                {
                    return new FacebookRequestData(false, true);
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize facebook request!");

            return null;
        }

        /// <summary>
        /// Deserializes the facebook login response.
        /// </summary>
        /// <returns>The facebook login response.</returns>
        /// <param name="json">Json.</param>
        public static FacebookRequestData DeserializeFacebookLoginResponse(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = 0;

                if (dictionary.TryGetValue(LoggedInKey, out objects))
                {
                    bool isLogged = false;

                    // Example: "true" gives (false, true) and "false" gives (true, false); a
                    // missing or unparsable value leads to the warning and null.
                    if (bool.TryParse(objects.ToString(), out isLogged))
                    {
                        return new FacebookRequestData(!isLogged, isLogged);
                    }
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize facebook request!");

            return null;
        }

        /// <summary>
        /// Deserializes the user profile.
        /// </summary>
        /// <returns>The user profile.</returns>
        /// <param name="json">Json.</param>
        public static FacebookProfile DeserializeUserProfile(string json)
        {
            // Any JSON object yields a profile, even one with no id or name, because nothing here
            // checks for empty strings.
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = null;

                string id = string.Empty;
                string name = string.Empty;

                if (dictionary.TryGetValue(IdKey, out objects))
                {
                    id = objects.ToString();
                }

                if (dictionary.TryGetValue(NameKey, out objects))
                {
                    name = objects.ToString();
                }

                // With an empty id, the flags come out as the non-matching pair unless FB.UserId
                // is itself empty.
                return new FacebookProfile(name, id, !FB.UserId.Equals(id), FB.UserId.Equals(id), 0);
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize user profile!");

            return null;
        }

        /// <summary>
        /// Deserializes the facebook share response.
        /// </summary>
        /// <returns>The facebook share response.</returns>
        /// <param name="json">Json.</param>
        public static FacebookRequestData DeserializeFacebookShareResponse(string json)
        {
            var dictionary = Json.Deserialize(json) as Dictionary<string, object>;

            if (dictionary != null)
            {
                object objects = 0;

                // Cancelled is checked before id, so a response holding both counts as cancelled;
                // a response with neither returns null after the warning.
                if (dictionary.TryGetValue(CancelledKey, out objects))
                {
                    return new FacebookRequestData(true, false);
                }
                else if (dictionary.TryGetValue(IdKey, out objects))
                {
                    return new FacebookRequestData(false, true);
                }
            }

            UnityEngine.Debug.LogWarning("FacebookUtil: failed to deserialize facebook request!");

            return null;
        }
    }
}
