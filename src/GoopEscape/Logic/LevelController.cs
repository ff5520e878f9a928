/*
 * Runs one level's play session by listening to each goop's move, death and release events and to
 * every field cell's placement event, while a countdown timer and a step counter run alongside. A
 * move starts in OnGoopMoveStart, which blocks input and records the start cell. OnObstacleDestroy
 * records any obstacle destroyed during the move. OnGoopMoveFinished then places the goop or
 * reverses it, and pushes a GoopStep onto the undo stack. When the number of released goops
 * reaches the number given at construction, OnWin scores the level, grants gold for better stars,
 * saves progress and reports the total score; a counted goop's death or the timer running out
 * calls OnLose instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValviLix.UnityTimers;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using GoopEscape.Logic.StarRating;
using GoopEscape.Logic.Steps;
using GoopEscape.View.Gui;
using Assets.Scripts.Logic;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.View;

namespace GoopEscape.Logic
{
    public class LevelController : IDisposable, IViewerTarget
    {
        /// <summary>
        /// Starting value handed to the timer at construction; it is also the initial timeLeft, so
        /// Pause(false) without an earlier Pause(true) restarts from it.
        /// </summary>
        private const int GAME_TIME = 1000;

        private const string LEADERBOARD_KEY = "LEADERBOARD_ID_PLACEHOLDER";
        private const string LEADERBOARD_KEY_IOS = "LEADERBOARD_ID_PLACEHOLDER";

        /// <summary>
        /// Although readonly, the constructor replaces this instance with a new Timer before
        /// subscribing to it and starting it, and GetTimer returns that replacement.
        /// </summary>
        protected readonly Timer timer = new Timer();
        /// <summary>
        /// PushStep increments it and UndoStep decrements it; its value feeds both the star rating
        /// and the divisor of the win score.
        /// </summary>
        protected readonly StepCounter stepCounter = new StepCounter();

        private readonly IField field;
        private readonly List<IGoop> goops = new List<IGoop>();
        /// <summary>
        /// Colors of goops that have left the field; when its count equals goopsToEscapeCount the
        /// level is won, and UndoStep removes a color when it shows the undone goop again.
        /// </summary>
        private readonly List<GoopColor> releasedGoops = new List<GoopColor>();
        private readonly GameObject inputBlocker;
        private readonly StarController starController;

        /// <summary>
        /// Undo history with the newest step on top; each entry holds the start and end cells, the
        /// moved placeable and any obstacle destroyed during that move.
        /// </summary>
        private readonly Stack<GoopStep> stepsStack = new Stack<GoopStep>();

        /// <summary>
        /// Cell where the current move began, set in OnGoopMoveStart and read whenever a step is
        /// pushed.
        /// </summary>
        private ICell previousCell;
        /// <summary>
        /// Reset to null at each move start, so a pushed step records only an obstacle destroyed
        /// during its own move.
        /// </summary>
        private IPlaceable destroyedObstacle;
        private ICell destroyedObstacleCell;
        private float timeLeft = GAME_TIME;
        private int score;

        /// <summary>
        /// Each obstacle that raised Destroyed while this controller listened, added once no matter
        /// how often it fires.
        /// </summary>
        private List<IPlaceable> destroyableObstacles = new List<IPlaceable>();

        /// <summary>
        /// Number of goops passed to the constructor, null entries included; goops added later
        /// through AddGoop do not raise it.
        /// </summary>
        int goopsToEscapeCount;

        /// <summary>
        /// When true, SaveCurLevelIndex and ReportScoreToLeaderBoard return at once, so the level
        /// leaves saved progress and the leaderboard untouched.
        /// </summary>
        private bool test = false;

        /// <summary>
        /// The empty default handler lets PushStep raise the event without a null check when nobody
        /// has subscribed.
        /// </summary>
        public event Action DoneStep = () => { };

        public IEnumerable<IPlaceable> DestroyableObstacles
        {
            get { return destroyableObstacles; }
        }

        /// <summary>
        /// The goops sequence is enumerated twice (ToList and Count), so it must yield the same
        /// items both times for the escape count to match the subscribed list.
        /// </summary>
        public LevelController(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker, bool test = false)
        {
            this.goops.AddRange(goops.ToList());
            this.inputBlocker = inputBlocker;
            this.test = test;
            GameObjectHelper.SetActive(this.inputBlocker, false);

            foreach (IGoop goop in this.goops)
            {
                if (goop == null)
                    continue;
                goop.MoveStart += OnGoopMoveStart;
                goop.MoveFinished += OnGoopMoveFinished;
                goop.Died += OnLose;
                goop.Released += OnGoopExit;
            }

            goopsToEscapeCount = goops.Count();
            this.field = field;
            Singletone<Displayer>.Instance.Display(stepCounter);
            timer = new Timer();
            timer.Finished += OnLose;
            timer.Start(GAME_TIME);
            Singletone<Displayer>.Instance.Display(timer);
            Singletone<Displayer>.Instance.Display(Container.Get<EnergyController>(new EnergyController()));

            // Hooking every cell means anything placed later is wired to OnObstacleDestroy through
            // PlaceableListener.
            foreach (ICell cell in field.Cells)
            {
                cell.SomethingPlaced += PlaceableListener;
            }
        }

        /// <summary>
        /// Without this overload starController stays null and Stars reads as 0.
        /// </summary>
        public LevelController(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker, StarController starController)
            : this(field, goops, inputBlocker, false)
        {
            this.starController = starController;
        }

        /// <summary>
        /// Removing a handler that was never added does nothing for C# events, so one loop can
        /// detach both the destroyer and the normal handlers from every goop.
        /// </summary>
        void IDisposable.Dispose()
        {
            foreach (IGoop goop in goops)
            {
                if (goop == null)
                    continue;
                goop.MoveStart -= OnGoopMoveStart;
                goop.MoveFinished -= OnGoopMoveFinished;
                goop.Died -= OnLose;
                goop.Released -= OnGoopExit;
                goop.Released -= OnDestroyerGoopDie;
            }

            foreach (ICell cell in field.Cells)
                cell.SomethingPlaced -= PlaceableListener;

            timer.Stop();
            timer.Finished -= OnLose;
        }

        #region IViewerTarget implementation

        Type IViewerTarget.TargetType
        {
            get { return typeof(LevelController); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// Removing before adding keeps a single OnObstacleDestroy subscription when the same
        /// placeable is placed again.
        /// </summary>
        private void PlaceableListener(IPlaceable placeable)
        {
            placeable.Destroyed -= OnObstacleDestroy;
            placeable.Destroyed += OnObstacleDestroy;
        }

        /// <summary>
        /// Recomputed from the current step count on every read, so OnWin's repeated reads all see
        /// the same value.
        /// </summary>
        private int Stars
        {
            get
            {
                if (starController != null)
                    return starController.Calculate(stepCounter.Steps);

                return 0;
            }
        }

        public Timer GetTimer()
        {
            return timer;
        }

        private int Score
        {
            get { return score; }
            set { score = value; }
        }

        /// <summary>
        /// Duplicates and null are ignored. Destroyer goops get only OnDestroyerGoopDie on release
        /// and no death handler, so their death or release never ends the level.
        /// </summary>
        public void AddGoop(IGoop goop)
        {
            if (goop == null || goops.Contains(goop))
                return;

            goops.Add(goop);
            goop.MoveStart += OnGoopMoveStart;
            goop.MoveFinished += OnGoopMoveFinished;

            if (goop.Color != GoopColor.Destroyer)
            {
                goop.Died += OnLose;
                goop.Released += OnGoopExit;
            }
            else
            {
                goop.Released += OnDestroyerGoopDie;
            }
        }

        /// <summary>
        /// Finds the cell that still holds this goop by reference and empties it; if no cell holds
        /// it, nothing changes.
        /// </summary>
        private void OnDestroyerGoopDie(IGoop goop)
        {
            ICell cell = field.Cells.FirstOrDefault(c => c.CurrentPlaceable == goop as IPlaceable);
            if (cell != null)
            {
                cell.Clear();
            }
        }

        public void UndoStep()
        {
            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            // Undo needs at least one Undo unit, but nothing here takes that unit away.
            if (pouch.GetResource((int)PouchKeys.Undo) < 1)
            {
                OutOfPanel.Instance.UndoEnded();
                return;
            }

            // With an empty stack nothing changes; destroyer steps carry a null placeable (see
            // PushStep), so for them only the step's own Undo runs.
            if (stepsStack.Count > 0)
            {
                GoopStep step = stepsStack.Pop();
                IGoop goop = step.Placeable as IGoop;
                if (goop != null)
                {
                    goop.SetVisible(true);
                    // List.Remove drops one entry, so with two released goops of the same color,
                    // undoing one leaves the other still counted.
                    if (releasedGoops.Contains(goop.Color))
                    {
                        releasedGoops.Remove(goop.Color);
                    }
                }

                step.Undo();
                Container.Get<IAchivements>().AchievementGet(AchievementsNames.FirstTimeUseUndo);
                stepCounter.Steps--;
            }
        }

        /// <summary>
        /// Pausing stores the remaining time and stops the timer; resuming restarts it from that
        /// stored value.
        /// </summary>
        public void Pause(bool pause)
        {
            if (pause)
            {
                timeLeft = timer.TimeLeft;
                timer.Stop();
            }
            else
            {
                timer.Start(timeLeft);
            }
        }

        /// <summary>
        /// Reached from a counted goop's Died event or from timer expiry; it also releases the
        /// input blocker so the lose window can be used.
        /// </summary>
        protected virtual void OnLose()
        {
            if (GameSoundController.Instance.FallingSound.isPlaying)
            {
                GameSoundController.Instance.FallingSound.Stop();
            }
            GameSoundController.Instance.MainMusic.Stop();

            if (!GameSoundController.Instance.LoseSound.isPlaying)
            {
                GameSoundController.Instance.LoseSound.Play();
            }
            timer.Stop();
            GameObjectHelper.SetActive(inputBlocker, false);
            Singletone<Displayer>.Instance.Display(typeof(LoseWindow));
        }

        /// <summary>
        /// Called from OnGoopExit once the released count reaches goopsToEscapeCount.
        /// </summary>
        protected virtual void OnWin()
        {
            // Integer arithmetic, left to right: level 4 with 90.7 time left and 6 steps gives
            // (4*90)/6 = 60.
            Score = Application.loadedLevel*(int)timer.TimeLeft/stepCounter.Steps;
            if (GameSoundController.Instance.FallingSound.isPlaying)
            {
                GameSoundController.Instance.FallingSound.Stop();
            }
            GameSoundController.Instance.MainMusic.Stop();

            if (!GameSoundController.Instance.WinSound.isPlaying)
            {
                GameSoundController.Instance.WinSound.Play();
            }
            PlayerProfile profile = Container.Get<PlayerProfile>();
            // Gold is granted only when the new star count beats the one stored for this level;
            // for example, stored 1 and new 3 grants 30, while equal or fewer stars show the
            // window with 0 gold.
            if (Stars > profile.LevelsManager.GetStarsForLevel(Application.loadedLevel))
            {
                byte rewardGold = 0;

                switch (Stars)
                {
                    case 1:
                        rewardGold = 10;
                        break;
                    case 2:
                        rewardGold = 20;
                        break;
                    case 3:
                        rewardGold = 30;
                        break;
                }
                Singletone<Displayer>.Instance.Display(new WinWindow.WinWindowData(Stars, rewardGold));
                Container.Get<ServerPlatform>().GetReward(rewardGold);
            }
            else
            {
                Singletone<Displayer>.Instance.Display(new WinWindow.WinWindowData(Stars, 0));
            }

            // Saving runs before the leaderboard report, which sums level scores from the same
            // profile.
            SaveCurLevelIndex();
            ReportScoreToLeaderBoard();
            timer.Stop();
        }

        /// <summary>
        /// Records this level as the last played, hands its stars and score to the levels manager,
        /// and then saves all data.
        /// </summary>
        protected virtual void SaveCurLevelIndex()
        {
            if (test) return;

            PlayerProfile profile = Container.Get<PlayerProfile>();
            if (profile != null)
            {
                profile.LastLevelIndex = Application.loadedLevel;
                profile.LevelsManager.LevelComplete(Application.loadedLevel, Stars, Score);
            }

            Container.Get<SaveLoadService>().SaveAllData();
        }

        /// <summary>
        /// Only exact multiples of 25 from 25 to 175 grant a milestone achievement; any other index
        /// does nothing.
        /// </summary>
        private void CheckAchievement(int levelIndex)
        {
            IAchivements achievementService = Container.Get<IAchivements>();

            switch (levelIndex)
            {
                case 25:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel25);
                    break;
                case 50:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel50);
                    break;
                case 75:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel75);
                    break;
                case 100:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel100);
                    break;
                case 125:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel125);
                    break;
                case 150:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel150);
                    break;
                case 175:
                    achievementService.AchievementGet(AchievementsNames.ReachedLevel175);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports the sum of every stored level score, not this level's score, and ignores the
        /// result passed to the callback; with no profile it reports 0.
        /// </summary>
        protected virtual void ReportScoreToLeaderBoard()
        {
            if (test) return;

            int totalScore = 0;

            PlayerProfile profile = Container.Get<PlayerProfile>();
            if (profile != null)
            {
                profile.LastLevelIndex = Application.loadedLevel;
                CheckAchievement(profile.LastLevelIndex);

                // Получаем сумму баллов со всех уровней
                foreach (Data.Levels.LevelData level in profile.LevelsManager.Levels)
                {
                    totalScore += level.Score;
                }
            }

            GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(
                totalScore,
                LEADERBOARD_KEY,
                (bool s) => { });
        }

        /// <summary>
        /// Blocks input for the duration of the move and clears the per-move obstacle state before
        /// any destruction during the move can record itself.
        /// </summary>
        private void OnGoopMoveStart(Vector3 position)
        {
            if (field == null)
                return;

            GameObjectHelper.SetActive(inputBlocker, true);
            previousCell = field.GetCell(position);
            destroyedObstacle = null;
            destroyedObstacleCell = null;
        }

        /// <summary>
        /// Keeps the last obstacle destroyed during the current move so the next pushed step can
        /// restore it on undo.
        /// </summary>
        private void OnObstacleDestroy(IPlaceable placeable, Vector3 position)
        {
            destroyedObstacle = placeable;
            if (!destroyableObstacles.Contains(destroyedObstacle))
            {
                destroyableObstacles.Add(destroyedObstacle);
            }
            destroyedObstacleCell = field.GetCell(position);
        }

        /// <summary>
        /// A destroyer records its step and then dies and empties its landing cell. Any other
        /// placeable takes the landing cell if it is free, or the goop moves back. A step is pushed
        /// only when the end cell differs from the start cell.
        /// </summary>
        private void OnGoopMoveFinished(Vector3 position, IPlaceable placeable)
        {
            if (field == null)
                return;
            GameObjectHelper.SetActive(inputBlocker, false);

            ICell curCell = field.GetCell(position);
            IGoop goop = placeable as IGoop;
            if (goop != null && goop.Color == GoopColor.Destroyer)
            {
                if (previousCell != null && previousCell != curCell)
                {
                    PushStep(previousCell, curCell, placeable, destroyedObstacle, destroyedObstacleCell);
                }

                goop.Die();
                curCell.Clear();
            }
            else
            {
                if (!curCell.IsBusy)
                {
                    curCell.Place(placeable);
                }
                else
                {
                    goop.ReverseMove();
                }

                if (previousCell != null && previousCell != curCell && goop != null)
                {
                    PushStep(previousCell, curCell, placeable, destroyedObstacle, destroyedObstacleCell);
                }
            }
        }

        /// <summary>
        /// A release pushes a step with a null end cell before the color is counted; with 3 counted
        /// goops, the third release calls OnWin.
        /// </summary>
        private void OnGoopExit(IGoop goop)
        {
            inputBlocker.SetActive(false);

            IPlaceable placeable = goop as IPlaceable;
            if (placeable != null)
            {
                PushStep(previousCell, null, placeable, destroyedObstacle, destroyedObstacleCell);
            }
            releasedGoops.Add(goop.Color);
            if (releasedGoops.Count == goopsToEscapeCount)
            {
                OnWin();
            }
        }

        /// <summary>
        /// Each call counts one step and notifies DoneStep subscribers.
        /// </summary>
        private void PushStep(ICell prevCell, ICell curCell, IPlaceable placeable, IPlaceable destroyedObstacle, ICell destroyedObstacleCell)
        {
            stepCounter.Steps++;

            // Not add destroyer on stack because it disapear
            if (placeable is GoopDestroyer)
                placeable = null;

            stepsStack.Push(new GoopStep(prevCell, curCell, placeable, destroyedObstacle, destroyedObstacleCell));
            EventSender.SendEvent(DoneStep);
        }
    }
}
