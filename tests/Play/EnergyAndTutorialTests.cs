/*
 * Checks two things that outlive a scene: energy that refills from a clock stored in the player's
 * BigDB object, and a tutorial that opens only on the first visit to level 1. The energy test
 * edits that object between Exit and Relaunch, so the relaunched game reads the changed clock. The
 * tutorial test turns pages by dragging, then leaves the level and enters it again.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GoopEscape.Logic;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Play
{
    public class EnergyAndTutorialTests : PlayTest
    {
        [Fact]
        public void EnergySpentOnALevelComesBackWhileTheViewerIsShown()
        {
            PlayLevel1();
            Assert.Equal(9, Shown("Energy"));
            Click("Exit");

            // The game closes with its clock saved 19 min 56 s back: one point is 4 s away.
            DatabaseObject saved = null;
            Container.Get<ServerPlatform>().Client.BigDB.LoadMyPlayerObject(o => saved = o, null);
            // The load answers through its callback on a frame, so saved stays null until this
            // Frame has run.
            EngineLoop.Frame();
            saved.Set("lastTime", DateTime.UtcNow.AddSeconds(-1196).ToBinary().ToString());
            saved.Save();
            // Started before Relaunch so the sleep below counts from the saved clock: 4500 ms
            // minus the relaunch time, never below 0, ends half a second past the 4 s point.
            var clock = Stopwatch.StartNew();
            Relaunch();
            Assert.Equal(9, Shown("Energy"));
            Assert.Contains("Next energy in: 00:00:0", Line("[Energy]"));

            // The energy window keeps the clock running: the point arrives with no new load.
            Thread.Sleep(Math.Max(0, 4500 - (int)clock.ElapsedMilliseconds));
            EngineLoop.Frame();
            Assert.Equal(10, Shown("Energy"));
            Assert.Equal(10, Pouch.GetResource((int)PouchKeys.Energy));
        }

        [Fact]
        public void TutorialPagesFollowSwipesAndShowOnlyOnce()
        {
            StartGame();
            Click("Play");
            Click("Level1");
            Assert.Contains("Drag a goop: it slides until something stops it.)  Page 1 of 3", Line("[Tutorial]"));

            Drag("Page1", "left");
            Assert.Contains("(Page2: Bring every goop to the exit of its colour.)  Page 2 of 3", Line("[Tutorial]"));
            Drag("Page2", "left");
            // A left drag on the last page keeps page 3.
            Drag("Page3", "left");
            Assert.Contains("(Page3: Keep off the traps; a teleport sends a goop to its twin.)  Page 3 of 3", Line("[Tutorial]"));
            Drag("Page3", "right");
            Assert.Contains("(Page2: Bring every goop to the exit of its colour.)  Page 2 of 3", Line("[Tutorial]"));

            Click("CloseTutorial");
            Assert.Null(Line("[Tutorial]"));
            Click("Exit");
            Click("Level1");
            Assert.Equal("Level 1", Application.loadedLevelName);
            Assert.Null(Line("[Tutorial]"));
        }
    }
}
