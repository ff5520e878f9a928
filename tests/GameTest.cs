using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoopEscape.Example;
using GoopEscape.Helpers;
using GooglePlayGames;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Services;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GoopEscape.Tests
{
    /// <summary>
    /// Each test starts from a fresh engine, an empty service container, no rooms and a new data
    /// folder, as a first start of the game on a new device would.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            var folder = Path.Combine(Path.GetTempPath(), "goop-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            EngineLoop.Reset();
            PlayerIO.ResetRooms();
            typeof(PlayGamesPlatform).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Container.Clear();
        }

        /// <summary>
        /// Starts the game as the start does and lets the splash screen hand over to the main menu.
        /// </summary>
        protected static void StartGame()
        {
            Scenes.RegisterAll();
            Application.LoadLevel(0);
            EngineLoop.Run(2f);
        }

        /// <summary>
        /// The game is closed and started again on the same device (same data folder).
        /// </summary>
        protected static void Relaunch()
        {
            EngineLoop.Reset();
            Container.Clear();
            StartGame();
        }

        /// <summary>Each goop follows the path the generator laid for it, one drag per turn.</summary>
        protected static void FollowPaths(IEnumerable<IEnumerable<IntVector2>> paths)
        {
            foreach (var path in paths.Select(p => p.ToList()))
                for (var i = 0; i + 1 < path.Count; i++)
                {
                    var step = (path[i + 1] - path[i]).Normalize();
                    Player.Execute("drag " + path[i].x + "," + path[i].y + " " + (step.x > 0 ? "right" : step.x < 0 ? "left" : step.y > 0 ? "up" : "down"));
                }
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            Container.Clear();
        }
    }
}
