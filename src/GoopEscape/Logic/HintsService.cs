/*
 * Shows a paged walkthrough of a level. Opening it spends one Hints resource, saves all data,
 * blocks input and displays the service. Each page moves the first goop of each listed color to a
 * grid cell and hides the listed obstacles. The original position and visibility of each goop are
 * recorded the first time it moves. Closing puts those goops back, re-enables the obstacles,
 * unblocks input and deactivates the level controller's destroyable obstacles. Init must run
 * first, because field, goops and inputBlocker are set only there.
 */
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.View;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace GoopEscape.Logic
{
	public class HintsService : MonoBehaviour
	{
		private const string HINTS_ACHIEVEMENTS_KEY = "ACHIEVEMENT_ID_PLACEHOLDER";
		public event System.Action<int, string> HintSwitched;
		[SerializeField]
		private HintData[] hintsData;
		private IEnumerable<IGoop> goops = new List<IGoop>();
		private Dictionary<Goop, goopState> goopPositions = new Dictionary<Goop, goopState>();

		private IField field;
		private int curHintIndex;
		private GameObject inputBlocker;
		[SerializeField]
		private LevelController levelController;

		public int HintsCount
		{
			get
			{
				return hintsData.Length;
			}
		}

		#region public
		public void Init(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker, LevelController levelController)
		{
			this.goops = goops;
			this.field = field;
			this.inputBlocker = inputBlocker;
			this.levelController = levelController;
		}

		public void ShowHints()
		{
			IPouch<int> pouch = UnityLibrary.Services.Container.Get<PersistIntPouch>();
			// The Hints resource is the hint count; each opening of hints spends one.
			if (!pouch.TryDecreaseResource((int)PouchKeys.Hints, 1))
			{
				// When no hint is left, nothing else runs: there is no save and no input block.
				OutOfPanel.Instance.HintsEnded();
				return;
			}
			if (!Assets.Scripts.Logic.GameSoundController.Instance.TapSound.isPlaying)
			{
				Assets.Scripts.Logic.GameSoundController.Instance.TapSound.Play();
			}
			// Saving right after spending makes the lower hint count persist.
			UnityLibrary.Services.Container.Get<SaveLoadService>().SaveAllData();
			UnityLibrary.Services.Container.Get<IAchivements>().AchievementGet(AchievementsNames.FirstTimeUseHint);
			inputBlocker.SetActive(true);
			Singletone<Displayer>.Instance.Display(this);
			ShowHint();
		}

		public void HideHints()
		{
			Singletone<Displayer>.Instance.Hide(this);
			// Only goops moved since the hints were opened are in goopPositions, so each one is
			// restored exactly once.
			foreach (var goopPosition in goopPositions)
			{
				goopPosition.Key.transform.position = goopPosition.Value.position;
				goopPosition.Key.gameObject.SetActive(goopPosition.Value.isVisible);
			}
			goopPositions.Clear();
			inputBlocker.SetActive(false);
			// Obstacles of every hint are re-enabled, not only those of the current one, which
			// undoes whichever page was shown last.
			HidePreviousHint();
			RestoreProgress();
		}

		public void SwitchHint(bool next)
		{
			if (next)
			{
				curHintIndex++;
			}
			else
			{
				curHintIndex--;
			}
			ShowHint();
		}

		/// <summary>
		/// curHintIndex is a field that is never reset here, so reopening the hints resumes at the
		/// last page. The clamp keeps SwitchHint from running past either end: with three hints,
		/// index 3 becomes 2 and -1 becomes 0.
		/// </summary>
		private void ShowHint()
		{
			HidePreviousHint();
			curHintIndex = Mathf.Clamp(curHintIndex, 0, hintsData.Length - 1);
			var curHint = hintsData[curHintIndex];
			foreach (HintColorPosition colorPosition in curHint.colorPosition)
			{
				// Only the first goop of each color is moved, and a goop that is not a Goop is
				// skipped.
				var goopToMove = goops.Where(g => g.Color == colorPosition.goopColor).FirstOrDefault() as Goop;
				if (goopToMove != null)
				{
					// Recording a goop only on its first move keeps its true starting state when
					// later pages move it again.
					if (!goopPositions.ContainsKey(goopToMove))
					{
						goopPositions.Add(goopToMove, new goopState { position = goopToMove.transform.position, isVisible = goopToMove.gameObject.activeSelf });
					}
					goopToMove.transform.position = field.GetWorldPosition(colorPosition.position.x, colorPosition.position.y);
					goopToMove.gameObject.SetActive(true);
				}
				foreach (var obstacle in colorPosition.obstaclesToHide)
				{
					if (obstacle != null)
					{
						obstacle.gameObject.SetActive(false);
					}
				}
			}

			EventSender.SendEvent(HintSwitched, curHintIndex, curHint.text);
		}
		#endregion

		private void SendAchievements()
		{
			Achievement ac = PlayGamesPlatform.Instance.GetAchievement(HINTS_ACHIEVEMENTS_KEY);
			Debug.Log(ac);
			if (ac == null || !ac.IsUnlocked)
			{
				Social.ReportProgress(HINTS_ACHIEVEMENTS_KEY, 100.0f, (bool b) =>
				{
					Social.ShowAchievementsUI();
				});
			}
		}

		private void HidePreviousHint()
		{
			for (int hintIndex = 0; hintIndex < hintsData.Length; hintIndex++)
			{
				var hint = hintsData[hintIndex];
				foreach (HintColorPosition colorPosition in hint.colorPosition)
				{
					foreach (var obstacle in colorPosition.obstaclesToHide)
					{
						if (obstacle != null)
						{
							obstacle.gameObject.SetActive(true);
						}
					}
				}
			}
		}
		private void RestoreProgress()
		{
			if (levelController != null)
			{
				foreach (var obstacle in levelController.DestroyableObstacles)
				{
					if (obstacle != null)
					{
						obstacle.Deactivate();
					}
				}
			}
		}


		private struct goopState
		{
			public Vector3 position;
			public bool isVisible;
		}

	}
}
