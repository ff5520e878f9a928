using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityLibrary.Social;
using UnityLibrary.Social.Facebook;
using UnityLibrary.Social.Kongregate;

namespace GoopEscape.Example
{
    /// <summary>
    /// `social`: the caller's part of the library's social calls that the game itself does not make, on the
    /// Facebook and Kongregate stand-ins; prints each answer (or that none came).
    /// </summary>
    public static class SocialCalls
    {
        public static void Run()
        {
            IFacebookPlatform facebook = null;
            SocialManager.Instance.GetFacebook(f => facebook = f);
            EngineLoop.Run(0.1f);
            Ask("facebook login", say => facebook.Login(() => say("logged in " + facebook.IsLoggedIn), e => say("error: " + e.Reason)));
            Ask("facebook app friends", say => facebook.AppFriends(p => say(Names(p)), e => say("error: " + e.Reason)));
            Ask("facebook app users", say => facebook.AppUsers(p => say(Names(p)), e => say("error: " + e.Reason)));
            Ask("facebook post score 420", say => facebook.PostMyScore(420, () => say("posted"), e => say("error: " + e.Reason)));
            Ask("facebook leaderboard", say => facebook.Leaderboard(p => say(string.Join(", ", p.Select(f => f.userName + " " + f.Score))), e => say("error: " + e.Reason)));
            Ask("facebook share", say => facebook.Share(new FacebookShareData("Goop", "420 points", "", "Beat it"), r => say("shared " + r.IsSuccess), e => say("error: " + e.Reason)));
            Ask("facebook invite 12345", say => facebook.SendInvite(new FacebookInvitationData { Message = "Join me", To = new[] { "12345" } }, ids => say("sent to " + string.Join(", ", ids)), e => say("error: " + e.Reason)));
            Ask("facebook pay coins100", say => facebook.Pay(new FacebookPaymentData { Product = "coins100", Quantity = 1 }, () => say("paid"), e => say("error: " + e.Reason)));
            Ask("facebook icon of an empty id", say => facebook.GetUserIcon("", t => say(Size(t)), e => say("error: " + e.Reason)));
            facebook.Logout();
            Console.WriteLine("facebook logout: logged in " + facebook.IsLoggedIn);

            IKongregatePlatform kongregate = new KongregatePlatform("local-api-key");
            IKongregateProfile me = null;
            IEnumerable<IKongregateProfile> friends = null;
            Dictionary<string, string> items = null;
            Ask("kongregate login", say => kongregate.Login(() => say("logged in " + kongregate.IsLoggedIn + ", token " + kongregate.AccessToken), e => say("error: " + e.Reason)));
            Ask("kongregate player's profile", say => kongregate.GetPlayerProfile(p => say(Names(new[] { me = p })), e => say("error: " + e.Reason)));
            Ask("kongregate player's avatar", say => me.LoadIcon(t => say(Size(t)), e => say("error: " + e.Reason)));
            Ask("kongregate friends", say => kongregate.GetFriends(me.id, f => say(Names(friends = f)), e => say("error: " + e.Reason)));
            Ask("kongregate a friend's profile", say => kongregate.GetProfile(friends.First().id, p => say(Names(new[] { p })), e => say("error: " + e.Reason)));
            Ask("kongregate items", say => kongregate.GetItems(i => say(string.Join(", ", items = i))));
            Ask("kongregate buy coins100", say => kongregate.BuyItem("coins100", () => say("bought"), e => say("error: " + e.Reason)));
            Ask("kongregate use item " + items.Keys.First(), say => kongregate.UseItem(items.Keys.First()));
            Ask("kongregate items", say => kongregate.GetItems(i => say(string.Join(", ", i))));
        }

        /// <summary>Makes the call, lets half a second of frames pass and prints the answer, or that none came.</summary>
        private static void Ask(string call, Action<Action<string>> ask)
        {
            var answered = false;
            ask(answer =>
            {
                answered = true;
                Console.WriteLine(call + ": " + answer);
            });
            EngineLoop.Run(0.5f);
            if (!answered)
                Console.WriteLine(call + ": no answer");
        }

        private static string Names(IEnumerable<IUserProfile> profiles)
        {
            return profiles.Any() ? string.Join(", ", profiles.Select(p => p.userName + " (" + p.id + ")")) : "none";
        }

        private static string Size(Texture2D texture)
        {
            return "image " + texture.width + "x" + texture.height;
        }
    }
}
