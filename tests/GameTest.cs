using System;
using System.IO;
using GoopEscape.Example;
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

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            Container.Clear();
        }
    }
}
