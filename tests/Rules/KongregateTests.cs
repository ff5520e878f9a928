/*
 * Logs in to the Kongregate platform with a key, then loads the player's profile, avatar and
 * friends. Each call answers through a callback, so the engine loop runs before any value from it
 * is used. The second test checks that a login still completes when another platform instance has
 * already loaded the page's loader.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityLibrary.Social.Kongregate;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>The Kongregate platform on the stand-ins of its page and web API.</summary>
    public class KongregateTests : GameTest
    {
        [Fact]
        public void ThePagesPlayerLogsInWithAProfileAnAvatarAndFriends()
        {
            IKongregatePlatform kongregate = new KongregatePlatform("key");
            IKongregateProfile me = null;
            IEnumerable<IKongregateProfile> friends = null;
            Texture2D icon = null;

            kongregate.Login(() => { });
            // Each run lets the previous callback set its value before the next call depends on
            // it.
            EngineLoop.Run(0.1f);
            kongregate.GetPlayerProfile(p => me = p);
            EngineLoop.Run(0.1f);
            me.LoadIcon(t => icon = t);
            // The friend list is requested with the id of the profile just loaded.
            kongregate.GetFriends(me.id, f => friends = f);
            EngineLoop.Run(0.2f);

            Assert.True(kongregate.IsLoggedIn);
            Assert.Equal("Player", me.userName);
            Assert.Same(icon, me.image);
            // The loaded avatar is 50 pixels wide and is the same texture the profile keeps as its
            // image.
            Assert.Equal(50, icon.width);
            Assert.Equal(new[] { "Ann", "Bob" }, friends.Select(f => f.userName));
        }

        [Fact]
        public void ALoginCompletesWhenTheLoaderIsAlreadyThere()
        {
            IKongregatePlatform first = new KongregatePlatform("key");
            IKongregatePlatform second = new KongregatePlatform("key");
            var completed = false;

            first.Login(() => { });
            EngineLoop.Run(0.1f);
            // The first instance has already put the loader on the page, so this login must
            // complete without loading it again.
            second.Login(() => completed = true);
            EngineLoop.Run(0.1f);

            Assert.True(completed);
            Assert.True(second.IsLoggedIn);
            // The token comes from the page's login.
            Assert.Equal("local-game-auth-token", second.AccessToken);
        }
    }
}
