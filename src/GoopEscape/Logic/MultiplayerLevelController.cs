/*
 * Adapts the level flow to a networked match. A local win is only forwarded to the Multiplayer
 * service, and the result is settled by its Lose or WinСonfirmation event. Both handlers
 * disconnect and unsubscribe from both events, so only the first of them takes effect. The
 * leaderboard score adds the seconds left on the timer to the profile's running multiplayer score.
 */
using UnityEngine;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using System.Collections.Generic;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using GoopEscape.View.Gui;
using UnityLibrary.View;
using GooglePlayGames;

namespace GoopEscape.Logic
{
	public class MultiplayerLevelController : LevelController
	{
		private const string LEADERBOARD_KEY = "LEADERBOARD_ID_PLACEHOLDER";
		private const string LEADERBOARD_KEY_IOS = "LEADERBOARD_ID_PLACEHOLDER";
		private int time;
		private Multiplayer multiplayer;

		public MultiplayerLevelController(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker) : base(field, goops, inputBlocker, false)
		{
			// Without a registered Multiplayer service, no event handlers are attached.
			if (UnityLibrary.Services.Container.Contains<Multiplayer>())
			{
				multiplayer = UnityLibrary.Services.Container.Get<Multiplayer>();
				multiplayer.Lose += OnLose;
				multiplayer.WinСonfirmation += OnWinСonfirmation;
			}
		}

		protected void OnLose(RoomItem roomItem)
		{
			timer.Stop();
			UnityLibrary.Additions.Singletone<Displayer>.Instance.DisplayViewerWithTarget(roomItem);
			multiplayer.Disconnect();
			multiplayer.Lose -= OnLose;
			multiplayer.WinСonfirmation -= OnWinСonfirmation;
		}

		protected override void OnLose()
		{
			timer.Stop();
			var playerProfile = UnityLibrary.Services.Container.Get<PlayerProfile>();
			UnityLibrary.Additions.Singletone<Displayer>.Instance.Display(new MultiplayerLoseScreen.MultiplayerLoseScreenData(playerProfile.MultiplayerScore));
		}

		protected override void OnWin()
		{
			multiplayer.WinLevel();
		}

		protected override void ReportScoreToLeaderBoard()
		{
			var platform = PlayGamesPlatform.Instance;

			int scoreToReport = 0;
			var playerProfile = UnityLibrary.Services.Container.Get<PlayerProfile>();
			if (playerProfile != null)
			{
				// Example: 42.7 seconds left adds 42 to the score and keeps 42 in time for the win
				// window. With no profile, 0 is reported and time keeps its old value.
				time = (int)timer.TimeLeft;
				playerProfile.MultiplayerScore += (int)timer.TimeLeft;
				scoreToReport = playerProfile.MultiplayerScore;
			}

			platform.ReportScore(scoreToReport, LEADERBOARD_KEY, (bool success) => { });
		}

		/// <summary>
		/// This empty override replaces the base behavior of this step with nothing.
		/// </summary>
		protected override void SaveCurLevelIndex()
		{

		}

		void OnWinСonfirmation()
		{
			multiplayer.Disconnect();
			multiplayer.Lose -= OnLose;
			multiplayer.WinСonfirmation -= OnWinСonfirmation;
			UnityLibrary.Services.Container.Get<IAchivements>().AchievementGet(AchievementsNames.FirstTimeMultiplayerGameWin);
			// Rewards 10 through the server platform once the match has confirmed the win.
			UnityLibrary.Services.Container.Get<ServerPlatform>().GetReward(10);
			if (Assets.Scripts.Logic.GameSoundController.Instance.FallingSound.isPlaying)
			{
				Assets.Scripts.Logic.GameSoundController.Instance.FallingSound.Stop();
			}
			Assets.Scripts.Logic.GameSoundController.Instance.MainMusic.Stop();
			if (!Assets.Scripts.Logic.GameSoundController.Instance.WinSound.isPlaying)
			{
				Assets.Scripts.Logic.GameSoundController.Instance.WinSound.Play();
			}
			// This call must run before the win window is built, because it sets time from the
			// timer. The timer is stopped only afterwards.
			ReportScoreToLeaderBoard();
			UnityLibrary.Additions.Singletone<Displayer>.Instance.Display(new WinWindow.WinWindowData(time));
			timer.Stop();
		}
	}
}
