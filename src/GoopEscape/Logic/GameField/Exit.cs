/*
 * Coloured field exit. When a goop whose colour matches the exit enters the trigger, it plays the
 * gate sound and snaps the goop onto the exit. It then disables the goop's collider and calls Exit
 * on it. Goops of any other colour pass through unaffected.
 */
using DG.Tweening;
using GoopEscape.Logic.Goops;
using UnityEngine;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.GameField
{
    public class Exit : TriggeredPlaceable
    {
        [SerializeField]
        private GoopColor color = GoopColor.Green;


        public GoopColor Color 
        {
            get { return color; }
        }

        /// <summary>
        /// Changes which goop colour the exit accepts from then on.
        /// </summary>
        public void SetColor(GoopColor color)
        {
            this.color = color;
        }

        protected override void OnEnter(GameObject gameObj)
        {
            IGoop goop = gameObj.GetGenericComponent<IGoop>();

            if (goop == null)
            {
                return;
            }

            if (goop.Color == color)
            {
                Assets.Scripts.Logic.GameSoundController.Instance.GateSound.Play();
                gameObj.transform.position = transform.position;
                // With its collider off, the goop cannot raise further trigger contacts on its way
                // out.
                gameObj.GetComponent<Collider2D>().enabled = false;
                goop.Exit();
                Debug.Log(string.Format("Exit: goop {0} at exit.", color));
            }


        }

    }
}
