/*
 * Turns a step count into 1 to 3 stars using two inspector thresholds. With the defaults 5 and 10,
 * 4 steps give 3 stars, 8 give 2 and 12 give 1; non-positive counts log an error and return 0.
 */
using UnityEngine;

namespace GoopEscape.Logic.StarRating
{
	public sealed class ManualStarController: StarController
	{
		[SerializeField]
		private int stepsForThreeStars = 5;

		[SerializeField]
		private int stepsForTwoStars = 10;

		override public int Calculate(int stepsCount)
		{
			if (stepsCount <= 0)
			{
				Debug.LogError(string.Format("ManualStarController: invalid value of steps {0}.", stepsCount));
				return 0;
			}

			if (stepsCount <= stepsForThreeStars)
				return 3;

			if (stepsCount > stepsForThreeStars && stepsCount <= stepsForTwoStars)
				return 2;

			return 1;
		}
	}
}
