/*
 * Turns drags on a goop into one move per gesture and chooses animator states from the goop's move
 * events. A drag is measured from the press point as a fraction of screen size. Once it passes
 * MIN_DELTA, the larger axis gives a unit direction, the move flag blocks further moves until the
 * drag ends, and the goop is told to move. MoveStart plays the animation for that direction and
 * mirrors the sprite for leftward moves. MoveFinished restores the scale and picks a random idle.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using UnityLibrary.Additions;
namespace GoopEscape.View.Goops {    
    using Logic.Goops;
    using Logic.GameField;
    using UnityLibrary.Extensions;

    public sealed class GoopViewer : UnityLibrary.View.BaseTargetViewer<IGoop>, IDragHandler, IEndDragHandler {
        /// <summary>
        /// Minimum drag length as a share of screen size. On a screen 1000 pixels wide, 0.05 is 50
        /// pixels horizontally.
        /// </summary>
        private const float MIN_DELTA = 0.05f;

        /// <summary>
        /// The numeric values are written to the animator's "state" integer.
        /// </summary>
        private enum Triggers {
            Idle = 0,
            SideIdle = 1,
            Touched = 2,
            DownMove = 3,
            UpMove = 4,
            HorizontalMove = 5
        }


        [SerializeField] private Animator animator;
        [SerializeField] private RuntimeAnimatorController[] animatorComtrollers;

        private Vector2 curDirection;

        /// <summary>
        /// Stays true until a drag has issued its move and is reset when the drag ends, which
        /// limits each gesture to one move.
        /// </summary>
        private bool move = true;

        private Triggers[] idleTriggers = new Triggers[] { Triggers.Idle, Triggers.SideIdle };
    
        void IDragHandler.OnDrag(PointerEventData eventData) {
            if (!Target.IsMoving && move) {
                SetTransition(Triggers.Touched);
            }

            var delta = eventData.position - eventData.pressPosition;
            // Normalizes by screen size. For example, a 100-pixel drag to the right on a screen
            // 1920 wide gives x ≈ 0.052, just above MIN_DELTA.
            delta = new Vector2(delta.x / Screen.width, delta.y / Screen.height);
            if (!move || delta.magnitude < MIN_DELTA) return;
            move = false;
            // Ties go to the vertical axis, so an exactly diagonal drag moves up or down.
            if (Math.Abs(delta.x) > Math.Abs(delta.y)) {
                if (delta.x > 0) {
                    curDirection = Vector2.right;
                }
                else {
                    curDirection = -Vector2.right;
                }
            }
            else {
                if (delta.y > 0) {
                    curDirection = Vector2.up;
                }
                else {
                    curDirection = -Vector2.up;
                }
            }

            if(Target != null) {
                Target.Move(curDirection);
            }
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
            if (!Target.IsMoving) {
                SetRandomIdle();
            }
            move = true;
        }

        protected override void Awake() {
            base.Awake();
            this.Check("animator", animator != null, LogType.Warning);

            this.Show(gameObject.GetGenericComponent<IGoop>());
        }

        public override void Show(IGoop target) {
            if(Target != null) {
                Target.MoveStart -= this.OnStartMove;
                Target.MoveFinished -= this.OnMoveFinished;
            }

            base.Show(target);

            if(Target == null) {
                return;
            }
            if(animatorComtrollers != null) {
                // Picks the controller by the goop's color index, so the array needs an entry for
                // each color in use.
                animator.runtimeAnimatorController = animatorComtrollers[(int)Target.Color];
            }
            Target.MoveStart += this.OnStartMove;
            Target.MoveFinished += this.OnMoveFinished;

            SetRandomIdle();
        }

        public override void Hide() {
            if(Target != null) {
                Target.MoveStart -= this.OnStartMove;
                Target.MoveFinished -= this.OnMoveFinished;
            }

            base.Hide();
        }

        private void SetTransition(Triggers trigger) {
            print(trigger);
            animator.SetInteger("state", (int)trigger);
        }

        private void SetRandomIdle() {
            SetTransition(idleTriggers.Random());
        }

        private void OnStartMove(Vector3 pos) {
            if (curDirection.x > 0) {
                SetTransition(Triggers.HorizontalMove);
            } else if (curDirection.x < 0) {
                // Left moves mirror the sprite with a negative X scale. OnMoveFinished resets it.
                transform.localScale = new Vector3(-1f, 1, 1);
                SetTransition(Triggers.HorizontalMove);
            } else if (curDirection.y < 0) {
                SetTransition(Triggers.DownMove);
            } else if (curDirection.y > 0) {
                SetTransition(Triggers.UpMove);
            }
        }

        private void OnMoveFinished(Vector3 pos, IPlaceable placeable) {
            transform.localScale = Vector3.one;
            SetRandomIdle();
        }
    }
}
