/*
 * Base component whose Calculate turns a level's step count into a star rating.
 */
using UnityEngine;

namespace GoopEscape.Logic.StarRating
{
	public abstract class StarController: MonoBehaviour
	{
		public abstract int Calculate(int stepsCount);
	}
}
