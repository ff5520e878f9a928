/*
 * Spike tile: Init picks animator state 1 to 5, since Random.Range's integer maximum is exclusive.
 * Any goop that enters dies unless it is a Destroyer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Extensions;
using GoopEscape.Logic.Goops;

namespace GoopEscape.Logic.States
{
	public class SpikeState: IState
	{
		private const int SPIKES_ANIMATIONS_COUNT = 5;

		public void Init(Animator animator)
		{
			if (animator != null)
				animator.SetInteger("State", Random.Range(1, SPIKES_ANIMATIONS_COUNT + 1));
		}

		public void OnEnter(GameObject gameObj, Transform transform)
		{
			var goop = gameObj.GetGenericComponent<IGoop>();
			if(goop == null || goop.Color == GoopColor.Destroyer)
				return;

			goop.Die();
		}
	}
}
