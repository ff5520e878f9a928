// Stand-in for PlayerIO's BigDB (not available here): the player object of each user, holding strings, ints,
// byte arrays and arrays of objects, saved into the user's JSON file (see UserStore in PlayerIO.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace PlayerIOClient
{
    public class BigDB
    {
        private readonly string userName;

        internal BigDB(string userName)
        {
            this.userName = userName;
        }

        /// <summary>
        /// An unknown user fails here with UnknownUser. The player object is rebuilt from the
        /// user's file on every call.
        /// </summary>
        public void LoadMyPlayerObject(Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
        {
            EngineLoop.Post(() =>
            {
                var user = UserStore.Load(this.userName);
                if (user == null)
                {
                    PlayerIO.Fail(errorCallback, ErrorCode.UnknownUser, "Unknown user " + this.userName);
                    return;
                }
                var playerObject = DatabaseObject.FromJson(user["player"].AsObject());
                playerObject.owner = this.userName;
                if (successCallback != null)
                    successCallback(playerObject);
            });
        }
    }

    public class DatabaseObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        /// <summary>User whose player object this is; null for an object inside an array.</summary>
        internal string owner;

        public ICollection<string> Properties
        {
            get { return this.properties.Keys; }
        }

        /// <summary>
        /// Only ints, strings, byte arrays and DatabaseArrays can be set in this stub. The PlayerIO
        /// class also takes bools, longs, floats, doubles, dates and nested objects.
        /// </summary>
        public void Set(string propertyName, int value) { this.properties[propertyName] = value; }
        public void Set(string propertyName, string value) { this.properties[propertyName] = value; }
        public void Set(string propertyName, byte[] value) { this.properties[propertyName] = value; }
        public void Set(string propertyName, DatabaseArray value) { this.properties[propertyName] = value; }

        public bool Contains(string propertyName)
        {
            return this.properties.ContainsKey(propertyName);
        }

        public bool TryGetValue(string propertyName, out object value)
        {
            return this.properties.TryGetValue(propertyName, out value);
        }

        public int GetInt(string propertyName)
        {
            return (int)this.properties[propertyName];
        }

        public string GetString(string propertyName)
        {
            return (string)this.properties[propertyName];
        }

        /// <summary>Writes the player object into its user's file.</summary>
        public void Save()
        {
            var user = UserStore.Load(this.owner);
            user["player"] = this.ToJson();
            UserStore.Save(this.owner, user);
        }

        public override string ToString()
        {
            return this.ToJson().ToJsonString();
        }

        // Strings and ints as themselves, DatabaseArray as an array, byte[] as {"bytes": base64},
        // an object inside an array as {"object": {...}}.
        private JsonObject ToJson()
        {
            var json = new JsonObject();
            foreach (var property in this.properties)
                json[property.Key] = ValueToJson(property.Value);
            return json;
        }

        private static JsonNode ValueToJson(object value)
        {
            if (value is int)
                return JsonValue.Create((int)value);
            if (value is byte[])
                return new JsonObject { ["bytes"] = Convert.ToBase64String((byte[])value) };
            if (value is DatabaseArray)
                return new JsonArray(((DatabaseArray)value).Items.Select(ValueToJson).ToArray());
            if (value is DatabaseObject)
                return new JsonObject { ["object"] = ((DatabaseObject)value).ToJson() };
            return JsonValue.Create((string)value);
        }

        internal static DatabaseObject FromJson(JsonObject json)
        {
            var databaseObject = new DatabaseObject();
            foreach (var property in json)
                databaseObject.properties[property.Key] = ValueFromJson(property.Value);
            return databaseObject;
        }

        private static object ValueFromJson(JsonNode json)
        {
            if (json is JsonArray)
            {
                var array = new DatabaseArray();
                array.Items.AddRange(json.AsArray().Select(ValueFromJson));
                return array;
            }
            if (json is JsonObject)
            {
                var wrapper = json.AsObject();
                return wrapper.ContainsKey("bytes")
                    ? (object)Convert.FromBase64String((string)wrapper["bytes"])
                    : FromJson(wrapper["object"].AsObject());
            }
            return json.GetValueKind() == JsonValueKind.Number ? (object)(int)json : (string)json;
        }
    }

    public class DatabaseArray
    {
        internal readonly List<object> Items = new List<object>();

        public int Count
        {
            get { return this.Items.Count; }
        }

        /// <summary>
        /// Only DatabaseObjects can be added here, and there is no getter for any other item type.
        /// The PlayerIO DatabaseArray holds values of every type BigDB supports.
        /// </summary>
        public void Add(DatabaseObject value)
        {
            this.Items.Add(value);
        }

        public DatabaseObject GetObject(int index)
        {
            return (DatabaseObject)this.Items[index];
        }
    }
}
