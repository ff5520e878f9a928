/*
 * Like the manual rule, but the two-star limit is stepsForThreeStars times multiplier. The
 * defaults 5 and 3 give a limit of 15, so 5 steps earn 3 stars, 12 earn 2 and 16 earn 1;
 * non-positive counts return 0 after logging an error.
 */
using UnityEngine;

namespace GoopEscape.Logic.StarRating
{
	public sealed class MultiplierStarController: StarController
	{
		[SerializeField]
		private int stepsForThreeStars = 5;

		[SerializeField]
		private int multiplier = 3;

		override public int Calculate(int stepsCount)
		{
			if (stepsCount <= 0)
			{
				Debug.LogError(string.Format("MultiplierStarController: invalid value of steps {0}.", stepsCount));
				return 0;
			}

			int stepsForTwoStars = stepsForThreeStars * multiplier;

			if (stepsCount <= stepsForThreeStars)
				return 3;

			if (stepsCount > stepsForThreeStars && stepsCount <= stepsForTwoStars)
				return 2;

			return 1;
		}
	}
}
