/*
 * Holds the move count and raises StepsChanged only when the new value differs; setting it to zero
 * when it is already zero, as the constructor does, raises nothing.
 */
using System;
using UnityLibrary.Additions;

namespace GoopEscape.Logic.Steps
{
	public sealed class StepCounter
	{
		private int steps;
		public event Action<int> StepsChanged = delegate { };

		public StepCounter()
		{
			Steps = 0;
		}

		public int Steps
		{
			get { return steps; }
			set
			{
				if (Math.Abs(steps - value) <= 0)
					return;

				steps = value;

				StepsChanged.SendEvent(steps);
			}
		}

		public void Reset()
		{
			Steps = 0;
		}
	}
}
