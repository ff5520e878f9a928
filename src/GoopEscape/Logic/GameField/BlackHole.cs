/*
 * Field object that swallows a goop entering its trigger. The goop is snapped to the hole's centre
 * and stopped. A falling sound plays, and the goop shrinks over one second. After that, an
 * ordinary goop dies; a Destroyer-coloured goop is instead marked dead and set moving again in its
 * previous direction.
 */
using DG.Tweening;
using GoopEscape.Logic.Goops;
using UnityEngine;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.GameField
{
    public class BlackHole : TriggeredPlaceable
    {
        [SerializeField]
        private Animator animator;

        protected override void OnEnter(GameObject gameObj)
        {
            IGoop goop = gameObj.GetGenericComponent<IGoop>();

            if (goop == null)
            {
                return;
            }

            if (animator != null)
            {
                animator.SetTrigger("BlackHole");
            }
            // Needs the concrete Goop component, not only IGoop, for StopMove, IsDead and
            // Direction.
            var gp = gameObj.GetComponent<Goop>();

            gp.transform.position = this.gameObject.transform.position;
            gp.StopMove();

            Assets.Scripts.Logic.GameSoundController.Instance.FallingSound.Play();
            // The target scale is the hole's own localScale divided by 100, not the goop's scale.
            gameObj.transform.DOScale(transform.localScale/100, 1f).OnComplete(() =>
            {
                if (goop.Color != GoopColor.Destroyer)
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
