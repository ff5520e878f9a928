/*
 * Plays level 1, and level 20 for the destroyer, through the PlayTest helpers: named buttons are
 * clicked and goops are dragged by colour or by cell. Each result is read back from the text view
 * with Line and Shown and from stored state with Pouch and Profile. Level 1 starts as Blue 3,6,
 * Green 7,2 and Red 1,1, and a goop that reaches its exit drops out of the Goops line.
 */
using GoopEscape.Example;
using GoopEscape.Logic;
using UnityEngine;
using Xunit;

namespace GoopEscape.Tests.Play
{
    /// <summary>The level's buttons: undo, hints, restart, exit, and the destroyer goop.</summary>
    public class ControlsTests : PlayTest
    {
        [Fact]
        public void UndoPutsTheGoopBackAndSpendsOneUndo()
        {
            PlayLevel1();
            Drag("Red", "up");
            // Red's move up takes it out through its exit, so two goops stay listed and one step
            // is counted.
            Assert.Equal("Goops: Blue 3,6, Green 7,2", Line("Goops:"));
            Assert.Equal(1, Shown("Steps"));

            Click("Undo");
            Assert.Equal("Goops: Blue 3,6, Green 7,2, Red 1,1", Line("Goops:"));
            Assert.Equal(0, Shown("Steps"));
            Assert.Equal(9, Shown("Undo"));
            // The pouch holds the same 9 as the view, so the spent undo is kept in the stored
            // resource, not only on screen.
            Assert.Equal(9, Pouch.GetResource((int)PouchKeys.Undo));

            // The goop taken back counts again: the level is won with the third goop out, not before.
            Drag("Red", "up");
            Drag("Green", "left");
            Assert.Null(Line("[Win]"));
            Drag("Blue", "down");
            Assert.NotNull(Line("[Win]"));
        }

        [Fact]
        public void HintsShowEachStepAndCloseWhereTheGoopsWere()
        {
            PlayLevel1();
            Click("Hint");
            Assert.Equal(4, Pouch.GetResource((int)PouchKeys.Hints));
            Assert.Contains("Hint: 1/3 Drag the red goop up to its exit", Line("[Hints]"));
            Assert.Contains("Red 1,6", Line("Goops:"));
            // While hints are open the test wants a non-null result from Player.Drag. After
            // CloseHints the same drag counts as step 1, so none of the hint's moves reached the
            // step count.
            Assert.NotNull(Player.Drag("Green", "left"));

            Click("NextHint");
            Assert.Contains("Hint: 2/3 Drag the green goop left", Line("[Hints]"));
            Assert.Contains("Green 1,2", Line("Goops:"));
            Click("PreviousHint");
            Assert.Contains("Hint: 1/3", Line("[Hints]"));

            Click("CloseHints");
            Assert.Null(Line("[Hints]"));
            // Closing puts back the layout from before the hint, even though hint 2 had shown Red
            // at 1,6 and Green at 1,2.
            Assert.Equal("Goops: Blue 3,6, Green 7,2, Red 1,1", Line("Goops:"));
            Drag("Green", "left");
            Assert.Equal(1, Shown("Steps"));
        }

        [Fact]
        public void RestartCostsEnergyAndExitGoesToTheMap()
        {
            PlayLevel1();
            Drag("Red", "up");
            Click("Restart");
            Assert.Equal("Level 1", Application.loadedLevelName);
            Assert.Equal("Goops: Blue 3,6, Green 7,2, Red 1,1", Line("Goops:"));
            // PlayLevel1 leaves 9 energy (as the energy test shows), so the restart spends one
            // more: 9 − 1 = 8.
            Assert.Equal(8, Pouch.GetResource((int)PouchKeys.Energy));
            Assert.Equal(1, Profile.RestartLevelCount);

            // Without energy the level stays as it is and the out-of-energy panel opens.
            Drag("Red", "up");
            // Taking the remaining 8 leaves 0, so the next Restart has nothing to spend.
            Pouch.TryDecreaseResource((int)PouchKeys.Energy, 8);
            Click("Restart");
            Assert.Contains("No energy left.", Line("[OutOf]"));
            Assert.Equal("Goops: Blue 3,6, Green 7,2", Line("Goops:"));

            Click("Exit");
            Assert.Equal(Scenes.Map, Application.loadedLevelName);
            Assert.Equal(0, Profile.RestartLevelCount);
        }

        [Fact]
        public void DestroyerGoopBreaksTheFirstObstacleItHits()
        {
            StartGame();
            Profile.LastLevelIndex = 19;
            Click("Play");
            Click("Level20");
            Assert.Contains("Destroyer goops: 1", Line("[Prepare]"));
            Click("PlayLevel");
            Click("CloseTutorial");
            Assert.Equal(1, Shown("Destroyer"));

            Assert.Null(Player.Tap("Destroyer", null));
            Assert.Null(Player.Tap("Field", new Vector2(7f, 8f)));
            Player.Settle();
            Drag("7,8", "down");
            // Row 6 now shows only the blue goop at column 3, because the destroyer broke the
            // obstacle there; the Goops line below proves no goop moved.
            Assert.Contains(" 6 ...B....", Player.Show());
            Assert.Equal("Goops: Blue 3,6, Green 7,2, Red 1,1", Line("Goops:"));
            Assert.True(Profile.FreeDestroyerGoopUsed);
            Assert.Equal(0, Shown("Destroyer"));

            // With the obstacle gone, blue slides on to the wall.
            Drag("Blue", "right");
            Assert.Contains("Blue 7,6", Line("Goops:"));
        }
    }
}
