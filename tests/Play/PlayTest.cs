using System.Linq;
using GoopEscape.Example;
using GoopEscape.Logic;
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using Xunit;

namespace GoopEscape.Tests.Play
{
    /// <summary>Plays the game as the start's typed commands do: each command, then the game settles.</summary>
    public abstract class PlayTest : GameTest
    {
        protected static IPouch<int> Pouch
        {
            get { return Container.Get<PersistIntPouch>(); }
        }

        protected static PlayerProfile Profile
        {
            get { return Container.Get<PlayerProfile>(); }
        }

        protected static void Click(string name)
        {
            Assert.Null(Player.Click(name));
            Player.Settle();
        }

        protected static void Drag(string name, string direction)
        {
            Assert.Null(Player.Drag(name, direction));
            Player.Settle();
        }

        /// <summary>From the main menu through the map into level 1, the first-time tutorial closed.</summary>
        protected static void PlayLevel1()
        {
            StartGame();
            Click("Play");
            Click("Level1");
            Assert.Equal("Level 1", Application.loadedLevelName);
            Click("CloseTutorial");
        }

        /// <summary>The first line of Player.Show() that starts with the given text, e.g. "[Win]" or "Goops:".</summary>
        protected static string Line(string start)
        {
            return Player.Show().Split('\n').FirstOrDefault(l => l.StartsWith(start));
        }

        /// <summary>The number a window shows after "NAME: " (e.g. "Steps", "Time left").</summary>
        protected static int Shown(string name)
        {
            var screen = Player.Show();
            var at = screen.IndexOf(name + ": ") + name.Length + 2;
            return int.Parse(new string(screen.Skip(at).TakeWhile(char.IsDigit).ToArray()));
        }
    }
}
