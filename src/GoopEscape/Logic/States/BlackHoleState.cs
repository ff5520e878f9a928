/*
 * Black hole tile: an entering goop is snapped to the hole, stopped, and shrunk to a hundredth of
 * the hole's scale over one second while the falling sound plays. Then an ordinary goop dies,
 * while a Destroyer goop is marked dead and keeps moving in its current direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using GoopEscape.Logic.Goops;
using Assets.Scripts.Logic;

namespace GoopEscape.Logic.States
{
	public class BlackHoleState : IState
	{
		public void Init(Animator animator)
		{
			animator.SetInteger("State", 0);
		}

		public void OnEnter(GameObject gameObj, Transform transform)
		{
			var goop = gameObj.GetGenericComponent<IGoop>();
			if (goop == null)
				return;

			var gp = gameObj.GetComponent<Goop>();
			gp.transform.position = transform.position;
			gp.StopMove();
			GameSoundController.Instance.FallingSound.Play();
			gameObj.transform.DOScale(transform.localScale / 100.0f, 1.0f).OnComplete(() =>
				{
					if(goop.Color != GoopColor.Destroyer)
					{
						goop.Die();
					}
					else
					{
						gp.IsDead = true;
						gp.Move(gp.Direction);
					}
				});
		}
	}
}
