// Stand-in for the Kongregate web page that hosts the player (its JavaScript API, reached through
// Application.ExternalEval) and for Kongregate's web API at api.kongregate.com (reached through the WWW stand-in);
// neither can be had here. The page signs in one user and answers purchases unpaid; the web API answers from a small
// state of users, their friendships and the signed-in user's items, and serves avatars as blank images. Every
// answer comes on a later frame through UnityEngine.EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;
using UnityEngine;

internal static class KongregatePage
{
    private const int SignedInUser = 1001;
    private const string GameAuthToken = "local-game-auth-token";
    private const string ApiHost = "http://api.kongregate.com/api/";
    private const string AvatarHost = "http://cdn.kongregate.local/avatars/";

    private static readonly Dictionary<int, string> Users = new Dictionary<int, string>
    {
        { 1001, "Player" }, { 1002, "Ann" }, { 1003, "Bob" }, { 1004, "Cid" }
    };
    private static readonly int[][] Friendships = { new[] { 1001, 1002 }, new[] { 1001, 1003 }, new[] { 1002, 1004 } };
    private static readonly Dictionary<int, string> Items = new Dictionary<int, string> { { 1, "hints5" }, { 2, "energy" } };

    private static string unityObject;

    /// <summary>Runs a script of the player: initAPI signs the page's user in, purchaseItem answers unpaid, others do nothing.</summary>
    public static void Eval(string script)
    {
        var init = Regex.Match(script, @"kongregateUnitySupport\.initAPI\('([^']*)', *'([^']*)'\)");
        if (init.Success)
        {
            unityObject = init.Groups[1].Value;
            if (!WWW.Handlers.Contains(Serve)) WWW.Handlers.Add(Serve);
            SendMessage(init.Groups[2].Value, SignedInUser + "|" + Users[SignedInUser] + "|" + GameAuthToken);
        }
        else if (script.StartsWith("purchaseItem("))
            SendMessage("OnPurchaseError");
    }

    /// <summary>The page calls a method by name on the player's object, as Unity's SendMessage from JavaScript does.</summary>
    private static void SendMessage(string method, params object[] args)
    {
        EngineLoop.Post(() =>
        {
            foreach (var g in EngineLoop.objects.Where(g => !g.destroyed && g.name == unityObject).ToArray())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    EngineLoop.Call(mb, method, args);
        });
    }

    /// <summary>user_info.json (one user_id, with friend_ids when friends=true, or user_ids), user_items.json,
    /// use_item.json, and avatars (a blank image of the size named in the URL).</summary>
    private static byte[] Serve(string url)
    {
        if (url.StartsWith(AvatarHost))
        {
            var size = url.Substring(AvatarHost.Length).Split('/')[0].Split('x');
            return new Texture2D(int.Parse(size[0]), int.Parse(size[1])).EncodeToPNG();
        }
        if (!url.StartsWith(ApiHost))
            return null;
        var uri = new Uri(url);
        var query = HttpUtility.ParseQueryString(uri.Query);
        var user = Id(query["user_id"]);
        object reply;
        if (uri.AbsolutePath.EndsWith("/user_info.json") && query["user_ids"] != null)
            reply = new Dictionary<string, object>
            {
                { "success", true },
                { "users", query["user_ids"].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => User(Id(id), false)) }
            };
        else if (uri.AbsolutePath.EndsWith("/user_info.json"))
            reply = User(user, query["friends"] == "true");
        else if (uri.AbsolutePath.EndsWith("/user_items.json"))
            reply = new Dictionary<string, object>
            {
                { "success", Users.ContainsKey(user) },
                { "items", Items.Where(i => user == SignedInUser).Select(i => new { id = i.Key, identifier = i.Value }) }
            };
        else if (uri.AbsolutePath.EndsWith("/use_item.json"))
            reply = new { success = user == SignedInUser && query["game_auth_token"] == GameAuthToken && Items.Remove(Id(query["id"])) };
        else
            return null;
        return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
    }

    private static Dictionary<string, object> User(int id, bool friends)
    {
        if (!Users.ContainsKey(id))
            return new Dictionary<string, object> { { "success", false } };
        var user = new Dictionary<string, object>
        {
            { "success", true }, { "user_id", id }, { "username", Users[id] },
            { "user_vars", new { chat_avatar_url = AvatarHost + "16x16/" + id + ".png" } }
        };
        if (friends)
            user["friend_ids"] = Friendships.Where(f => f.Contains(id)).Select(f => f[0] == id ? f[1] : f[0]);
        return user;
    }

    private static int Id(string text)
    {
        int id;
        return int.TryParse(text, out id) ? id : 0;
    }
}
