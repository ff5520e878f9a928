/*
 * A goop variant that destroys the first obstacle or trap it hits. It removes and deactivates that
 * placeable, plays the death sound, stops and marks itself dead, so Goop's movement routine then
 * hides and releases it. Its own Die only plays the sound and deactivates the object, without
 * raising Died or stopping the music.
 */
using Assets.Scripts.Logic;
using GoopEscape.Logic.States;
using UnityEngine;
using GoopEscape.Logic.GameField;

namespace GoopEscape.Logic.Goops
{
	public class GoopDestroyer : Goop, IGoop
	{
		void IGoop.Die()
		{
			if (!GameSoundController.Instance.Die.isPlaying)
			{
                GameSoundController.Instance.Die.Play();
            }

            Deactivate();
		}

		protected override void OnSomethingEnter(GameObject something)
		{
			base.OnSomethingEnter(something);
			// An Obstacle is checked first, then a Trap; any other object only gets the base
			// obstacle-layer check.
			var placeable = something.GetComponent<Obstacle>() as Placeable;
			if (placeable == null)
			{
				placeable = something.GetComponent<Trap>();
			}

			if (placeable != null)
			{
				IPlaceable pl = placeable;
				pl.Remove();
				pl.Deactivate();

				if (!GameSoundController.Instance.Die.isPlaying)
				{
                    GameSoundController.Instance.Die.Play();
                }

                // Stopping and marking itself dead makes the movement loop end and release this
                // goop.
                move = false;
				IsDead = true;
			}
		}

		public override void Deactivate()
		{
			gameObject.SetActive(false);
			move = false;
		}
	}
}
