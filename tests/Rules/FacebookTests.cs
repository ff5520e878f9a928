/*
 * Takes the Facebook platform from SocialManager and signs in before each test, then signs out in
 * Dispose. The platform's calls answer through callbacks, so every test runs the engine loop
 * before it reads the results. The tests check the user profile, the friend list and the icon,
 * then a posted score, an invite, a share and a payment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityLibrary.Social;
using UnityLibrary.Social.Facebook;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>The Facebook platform as SocialManager hands it over, signed in for each test and out after it.</summary>
    public class FacebookTests : GameTest
    {
        private IFacebookPlatform facebook;
        /// <summary>
        /// Nullable, so null means the LoggedIn event never fired, which is different from a false
        /// report.
        /// </summary>
        private bool? loggedIn;

        public FacebookTests()
        {
            // The platform is handed over in a callback, and the run that follows lets it arrive
            // before the next line uses it.
            SocialManager.Instance.GetFacebook(f => facebook = f);
            EngineLoop.Run(0.1f);
            // The handler is subscribed before Login, so the event raised by the login is caught.
            facebook.LoggedIn += OnLoggedIn;
            facebook.Login();
            EngineLoop.Run(0.1f);
        }

        public override void Dispose()
        {
            // Each test signs in again in the constructor, so every test ends here signed out and
            // with the handler removed.
            facebook.Logout();
            facebook.LoggedIn -= OnLoggedIn;
            base.Dispose();
        }

        [Fact]
        public void SignedInPlayerHasAProfileWithAPictureAndNoFriendsYet()
        {
            Assert.True(facebook.IsLoggedIn);
            Assert.True(loggedIn);
            IFacebookProfile me = null;
            IEnumerable<IFacebookProfile> friends = null;
            Texture2D icon = null;

            facebook.UserProfile(p => me = p);
            facebook.AppFriends(f => friends = f);
            EngineLoop.Run(0.1f);
            // The icon can only be requested once the profile has arrived in the run before.
            me.LoadIcon(t => icon = t);
            EngineLoop.Run(0.5f);

            Assert.Equal("Player", me.userName);
            Assert.True(me.IsUser);
            Assert.Empty(friends);
            Assert.NotNull(icon);
            // LoadIcon also stores the texture on the profile's image.
            Assert.Same(icon, me.image);

            facebook.Logout();
            Assert.False(facebook.IsLoggedIn);
            // Logging out raises LoggedIn with false.
            Assert.False(loggedIn);
        }

        [Fact]
        public void PostedScoreInviteAndShareGoThroughButAPaymentIsNotPaid()
        {
            var posted = false;
            IEnumerable<IFacebookProfile> board = null;
            IEnumerable<double> invited = null;
            FacebookRequestData shared = null;
            string payError = null;
            var paid = false;

            facebook.PostMyScore(420, () => posted = true);
            // The score is posted, and the loop run, before the board is read, so the board
            // contains it.
            EngineLoop.Run(0.1f);
            facebook.Leaderboard(b => board = b);
            facebook.SendInvite(new FacebookInvitationData { Message = "Join", To = new[] { "12345" } }, ids => invited = ids);
            facebook.Share(new FacebookShareData("Goop", "caption", "", "escaped"), r => shared = r);
            facebook.Pay(new FacebookPaymentData { Product = "coins100" }, () => paid = true, e => payError = e.Reason);
            EngineLoop.Run(0.1f);

            Assert.True(posted);
            var mine = Assert.Single(board);
            Assert.Equal(420, mine.Score);
            Assert.True(mine.IsUser);
            // The invite callback gives back the recipient ids as doubles: "12345" comes back as
            // 12345d.
            Assert.Equal(new[] { 12345d }, invited);
            Assert.True(shared.IsSuccess);
            Assert.False(paid);
            // The payment fails through its error callback with this reason, and the success
            // callback never runs.
            Assert.Equal("Payment cancelled!", payError);
        }

        private void OnLoggedIn(bool value)
        {
            loggedIn = value;
        }
    }
}
