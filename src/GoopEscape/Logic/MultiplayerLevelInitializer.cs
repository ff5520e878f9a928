/*
 * Starts a multiplayer level scene from static values set before it loads: the field background
 * sprite, the goop prefab and the random seed, plus the profile's avatar and name. The level is
 * generated under Seed, and a three-step countdown animation then runs before the match timer
 * starts.
 */
using System.Collections.Generic;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using GoopEscape.View.Gui;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.View;
using UnityEngine.UI;
using Assets.Scripts.Logic;
using DG.Tweening;

namespace GoopEscape.Logic
{
	public class MultiplayerLevelInitializer : LevelGeneratorInitializer
	{
		[SerializeField]
		private Image fieldBackground;
		[SerializeField]
		private Image fbIcon;
		[SerializeField]
		private Text fbPlayerName;

		[SerializeField]
		private Image counting;
		[SerializeField]
		private List<Sprite> countingSprites;

		public static int Seed
		{
			get;
			set;
		}

		public static Sprite Sprite
		{
			get;
			set;
		}

		public static Goop GoopPrefab
		{
			get;
			set;
		}

		protected override void Start()
		{
			if (fieldBackground != null && Sprite != null)
			{
				fieldBackground.sprite = Sprite;
			}

			if (fieldGameObjsCreator != null && GoopPrefab != null)
			{
				fieldGameObjsCreator.SetGoopPrefab(GoopPrefab);
			}


			var playerProfile = UnityLibrary.Services.Container.Get<PlayerProfile>();
			if (fbIcon != null && playerProfile != null && playerProfile.Avatar != null)
			{
				fbIcon.sprite = playerProfile.Avatar;
			}

			if (fbPlayerName != null && playerProfile != null)
			{
				// An empty name shows Guest, while a null name goes to the else branch.
				if (playerProfile.Name == string.Empty)
				{
					fbPlayerName.text = "Guest";
				}
				else
				{
					fbPlayerName.text = playerProfile.Name;
				}
			}

			// Level generation in base.Start draws from a sequence fixed by Seed. Reseeding
			// afterwards keeps later random calls from following that sequence.
			Random.seed = Seed;
			base.Start();
			Random.seed = Random.Range(0, int.MaxValue);
			Singletone<Displayer>.Instance.Display(typeof(HintsButtonViewer));
			Singletone<Displayer>.Instance.Display(typeof(UndoButtonViewer));
			// The timer stays stopped until the countdown ends. Each step scales the image to 1.5
			// over one second. Steps two and three switch to countingSprites 1 and 2, so the list
			// needs at least three entries, and the timer starts about three seconds later.
			timer.Stop();
			counting.transform.DOScale(1.5f, 1f).OnComplete(() =>
				{
					counting.transform.localScale = Vector3.one;
					counting.sprite = countingSprites[1];
					counting.transform.DOScale(1.5f, 1f).OnComplete(() =>
						{
							counting.transform.localScale = Vector3.one;
							counting.sprite = countingSprites[2];
							counting.transform.DOScale(1.5f, 1f).OnComplete(() =>
								{
									counting.transform.parent.gameObject.SetActive(false);
									counting.transform.localScale = Vector3.one;
									timer.Start(1000f, null);
								});
						});
				});
		}

		protected override LevelController GetLevelController(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker)
		{
			return new MultiplayerLevelController(field, fieldGameObjsCreator.Goops, inputBlocker);
		}
	}
}
