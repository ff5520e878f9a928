/*
 * Plays the online race. Player clicks through the lobby, and a Rival joins the same room over a
 * second PlayerIO connection. Outcomes are read from Player.Show text: Line picks a line by its
 * prefix, FieldOf cuts out the field drawing, and DragIntoATrap searches that drawing for a move
 * that loses a goop. WinTheMatch follows the generator's paths and returns the coins the win paid.
 * Every wait is set by LookForARival's timings: the level loads 5 s after two players are in, or
 * 10 s after Play when alone, and its clock starts 3 s after the level loads.
 */
using System.Collections.Generic;
using System.Linq;
using GoopEscape.Example;
using GoopEscape.Helpers;
using GoopEscape.Logic;
using GoopEscape.View.Gui;
using GooglePlayGames;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Trade
{
    /// <summary>The online race: the lobby, the room's seed on both devices, and how a match ends.</summary>
    public class MultiplayerTests : GameTest
    {
        /// <summary>Another player on another device, talking to the room as the game's client does.</summary>
        private sealed class Rival
        {
            public Connection Room;
            /// <summary>
            /// Stays -1 until the room's StartGame message arrives.
            /// </summary>
            public int Seed = -1;

            public Rival(string user)
            {
                // Callbacks chain register, list rooms of type "Room", then join the first one
                // listed, so the local player must already have opened a room.
                PlayerIO.QuickConnect.SimpleRegister("game", user, "Password", "", "", "", null, "", null,
                    client => client.Multiplayer.ListRooms("Room", null, 10, 0,
                        rooms => client.Multiplayer.JoinRoom(rooms[0].Id, null, room =>
                        {
                            Room = room;
                            // The room's seed is the first int of the StartGame message.
                            room.OnMessage += (sender, message) => { if (message.Type == "StartGame") Seed = message.GetInt(0); };
                        }, null), null), null);
            }
        }

        /// <summary>From the main menu into the lobby, and Play: the game looks for a room. With a rival the level
        /// loads 5 s after both are in, alone 5 s later; its clock runs 3 s after that.</summary>
        private static void LookForARival()
        {
            StartGame();
            Player.Execute("click Multiplayer");
            Player.Execute("click Play");
        }

        private static string Line(string show, string start)
        {
            // First throws when no line has the prefix.
            return show.Split('\n').First(l => l.StartsWith(start));
        }

        private static string FieldOf(string show)
        {
            // Keeps everything from the field heading to the end of the show.
            return show.Substring(show.IndexOf("Field (column"));
        }

        /// <summary>A drag, read off the field the player sees, that slides a goop over free cells into a trap.</summary>
        private static string DragIntoATrap(string show)
        {
            // Skips to the column header, takes the 9 rows and reverses them so that index 0 is
            // row y = 0, then drops the 3-character row label from each.
            var rows = show.Split('\n').SkipWhile(l => !l.StartsWith("   0123")).Skip(1).Take(9).Reverse().Select(l => l.Substring(3)).ToArray();
            // Cells outside the 8 by 9 field read as '#', so every slide stops at the edge.
            char at(int x, int y) => x < 0 || y < 0 || x > 7 || y > 8 ? '#' : rows[y][x];
            // Each direction is given as its name with the x and y step.
            foreach (var way in new[] { ("right", 1, 0), ("left", -1, 0), ("up", 0, 1), ("down", 0, -1) })
                for (var y = 0; y < 9; y++)
                    for (var x = 0; x < 8; x++)
                    {
                        int cx = x + way.Item2, cy = y + way.Item3;
                        // The goop slides over free '.' cells and stops at the first cell that is
                        // not free.
                        for (; at(cx, cy) == '.'; cx += way.Item2, cy += way.Item3) { }
                        // For example, R at (1,2) with '.' at (2,2) and X at (3,2) gives "drag 1,2
                        // right".
                        if ("RGBY".IndexOf(at(x, y)) >= 0 && at(cx, cy) == 'X')
                            return "drag " + x + "," + y + " " + way.Item1;
                    }
            // Null when no goop can reach a trap.
            return null;
        }

        /// <summary>Frees every goop along the paths the generator laid; gives the coins the win brought.</summary>
        private static int WinTheMatch()
        {
            var pouch = (IPouch<int>)Container.Get<PersistIntPouch>();
            // Coins are read before the win, so the difference is what the win paid.
            var coins = pouch.GetResource((int)PouchKeys.Coins);
            var generator = SceneKit.Get(Object.FindObjectOfType<MultiplayerLevelInitializer>(), "levelGenerator");
            // Paths is read through dynamic from the generator's private field.
            FollowPaths(((dynamic)generator).Paths);

            Assert.Contains("[Win]", Player.Show());
            return pouch.GetResource((int)PouchKeys.Coins) - coins;
        }

        [Fact]
        public void ALonePlayerMeetsANamedAiOnTheArenaAndTeamChosen()
        {
            StartGame();
            Player.Execute("click Multiplayer");
            Player.Execute("click Arena");
            Player.Execute("click Item(Clone)#2");
            Player.Execute("click Team");
            Player.Execute("click GoopItem");
            Player.Execute("click Play");
            Assert.Contains("Looking for a rival...", Player.Show());

            // Nobody else comes: the room starts after 5 s and the AI's name shows for 3 s.
            EngineLoop.Run(7.5f);
            var rival = Container.Get<PlayerProfile>().OpponentName;
            // With no one else in the room, the rival is an AI named from this list.
            Assert.Contains(rival, new[] { "Alfred", "Peter", "Jonathan", "Tessa", "Jenny", "Marla" });
            Assert.Contains("Rival: " + rival, Player.Show());
            EngineLoop.Run(3f);

            Assert.Equal(Scenes.MultiplayerLevel, Application.loadedLevelName);
            var initializer = Object.FindObjectOfType<MultiplayerLevelInitializer>();
            // The background sprite follows the arena picked above.
            Assert.Equal("07_1", ((Image)SceneKit.Get(initializer, "fieldBackground")).sprite.name);
            // The goops line starts with the team item chosen in the lobby.
            Assert.StartsWith("Goops: GoopItem(Clone) ", Line(Player.Show(), "Goops:"));
        }

        [Fact]
        public void BothPlayersOfARoomGetTheSameField()
        {
            LookForARival();
            var rival = new Rival("guestrival");
            // 9 s covers the 5 s to the level loading, with the rival in the room.
            EngineLoop.Run(9f);
            Assert.Equal(Scenes.MultiplayerLevel, Application.loadedLevelName);
            // A rival registered as a guest shows as "Guest".
            Assert.Equal("Guest", Container.Get<PlayerProfile>().OpponentName);
            var mine = FieldOf(Player.Show());

            // The rival's device builds the level from the seed the room sent it.
            MultiplayerLevelInitializer.Seed = rival.Seed;
            Application.LoadLevel(Scenes.MultiplayerLevel);
            Player.Settle();

            // The same seed draws the same field on both devices.
            Assert.Equal(mine, FieldOf(Player.Show()));
        }

        [Fact]
        public void TheRivalFinishingFirstIsADefeatThatStopsTheClock()
        {
            LookForARival();
            var rival = new Rival("guestrival");
            EngineLoop.Run(9f);

            rival.Room.Send("EndGame");
            // Settle lets the rival's EndGame message be handled before the screen is read.
            Player.Settle();

            var show = Player.Show();
            Assert.Contains("[Defeat] Winner: Guest", show);
            EngineLoop.Run(3f);
            // The time line is the same 3 s later, so the defeat stopped the clock.
            Assert.Equal(Line(show, "[Time]"), Line(Player.Show(), "[Time]"));
        }

        [Fact]
        public void AMatchLostToTheRivalHasNoSayInTheNextMatch()
        {
            LookForARival();
            // 136 s alone is past the AI's finish, so this match is lost before leaving.
            EngineLoop.Run(136f);
            Player.Execute("click Leave");
            Player.Execute("back");
            Player.Execute("click Multiplayer");
            Player.Execute("click Play");
            // 16 s alone has the new level loaded at 10 s and its clock running from 13 s.
            EngineLoop.Run(16f);

            // The win is paid once, by this match.
            Assert.Equal(10, WinTheMatch());
        }

        [Fact]
        public void ALonePlayersAiRivalFinishesTwoMinutesAfterTheStart()
        {
            LookForARival();
            EngineLoop.Run(120f);
            // No defeat yet at 120 s; the next 10 s pass the AI's finish.
            Assert.DoesNotContain("[Defeat]", Player.Show());

            EngineLoop.Run(10f);
            var show = Player.Show();
            Assert.Contains("[Defeat] Winner: " + Container.Get<PlayerProfile>().OpponentName, show);
            // After the defeat the field refuses the drag that would have lost a goop.
            Assert.Equal("the field takes no input now", Player.Execute(DragIntoATrap(show)));
        }

        [Fact]
        public void TheDefeatWindowShownWithNoWinnerStillNamesTheRival()
        {
            LookForARival();
            EngineLoop.Run(16f);
            // Passing true to GetComponentsInChildren also searches inactive objects, which finds
            // the window while it is hidden.
            var defeat = EngineLoop.RootObjects.SelectMany(g => g.GetComponentsInChildren<MultiplayerLoseWindow>(true)).Single();

            // Shown with a null winner, the window still names the opponent from the profile.
            defeat.Show(null);

            Assert.Contains("[Defeat] Winner: " + Container.Get<PlayerProfile>().OpponentName, Player.Show());
        }

        [Fact]
        public void AGoopLostInATrapEndsTheMatchWithTheClockStopped()
        {
            LookForARival();
            EngineLoop.Run(16f);

            Player.Execute(DragIntoATrap(Player.Show()));

            var show = Player.Show();
            // A goop lost in a trap ends the match with a total score of 0.
            Assert.Contains("[TimeUp] Total  score: 0", show);
            EngineLoop.Run(3f);
            // The time line does not change 3 s later, so the clock stopped.
            Assert.Equal(Line(show, "[Time]"), Line(Player.Show(), "[Time]"));
        }

        [Fact]
        public void FreeingEveryGoopFirstWinsTheMatch()
        {
            LookForARival();
            EngineLoop.Run(16f);

            // Freeing every goop first pays 10 coins.
            Assert.Equal(10, WinTheMatch());
            Assert.True(Container.Get<PlayerProfile>().MultiplayerScore > 0);
            // The first win also grants its achievement on the platform.
            Assert.NotNull(PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_FIRST_MULTIPLAYER_WIN"));
        }
    }
}
