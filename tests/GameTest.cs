using System;
using System.IO;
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

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            Container.Clear();
        }
    }
}
