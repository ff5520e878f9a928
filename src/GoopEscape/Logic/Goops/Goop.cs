/*
 * A goop that slides in one direction until it touches an obstacle. Move starts a coroutine that
 * steps the goop each fixed update and listens to its trigger. An obstacle-layer contact clears
 * the move flag, and the loop then ends, unsubscribes and raises MoveFinished. IsPausedOnMove lets
 * other code, such as teleports, freeze the motion without ending the move. Exit, Die and
 * ReverseMove interrupt or end a move, with sounds and visibility changes, and Released hands the
 * goop back once it is finished.
 */
using Assets.Scripts.Logic;
using DG.Tweening;
using GoopEscape.Logic.GameField;
using System;
using System.Collections;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace GoopEscape.Logic.Goops
{
    [RequireComponent(typeof(ColliderTrigger2D))]
    public class Goop : Placeable, IGoop
    {
        public event Action<Vector3> MoveStart = a => { };
        public event Action Died = () => { };
        public virtual event Action<IGoop> Released = a => { };
        public event Action<Vector3, IPlaceable> MoveFinished = (a, b) => { };
        public override event Action Removed = () => { };

        [SerializeField]
        private GoopColor color = GoopColor.Green;

        /// <summary>
        /// Local units per second. With a 0.02 s fixed step, each step moves the goop 20 units.
        /// </summary>
        private const float SPEED = 1000f;
        /// <summary>
        /// Contacts with objects on this layer end the current move.
        /// </summary>
        protected const int OBSTACLE_LAYER = 8;
        protected bool move;
        private bool isMoving;
        private bool isInited;
        private ColliderTrigger2D trigger;
        private bool isDead;
        private bool isPausedOnMove;


        GoopColor IGoop.Color
        {
            get { return color; }
        }

        bool IGoop.IsMoving
        {
            get { return isMoving; }
        }

        /// <summary>
        /// Died is raised before the goop is hidden. The falling sound and main music stop, and the
        /// death sound plays unless it is already playing.
        /// </summary>
        void IGoop.Die()
        {
            Died();
            IGoop goop = this;
            goop.SetVisible(false);

            if (GameSoundController.Instance.FallingSound.isPlaying)
            {
                GameSoundController.Instance.FallingSound.Stop();
            }

            GameSoundController.Instance.MainMusic.Stop();

            if (!GameSoundController.Instance.Die.isPlaying)
            {
                GameSoundController.Instance.Die.Play();
            }
        }

        void IGoop.Exit()
        {
            IGoop goop = this;

            // Stopping coroutines ends any running move, so the loop can't move the goop during
            // the exit animation.
            StopAllCoroutines();

            isMoving = false;

            trigger.TriggerEnter -= OnSomethingEnter;

            // Scale is reset first so the shrink always starts from full size, even for a mirrored
            // goop or one shrunk by a teleport.
            gameObject.transform.localScale = new Vector3(1, 1, 1);

            // Once shrunk, the goop is hidden, its scale restored and its collider enabled, and
            // Released hands it back.
            gameObject.transform.DOScale(0.2f, 0.5f).OnComplete(() => {
                goop.SetVisible(false);
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                Released(goop);
                gameObject.GetComponent<Collider2D>().enabled = true;
            });
        }

        void IGoop.SetVisible(bool visible)
        {
            // Goops without a viewer component ignore visibility changes.
            var viewer = gameObject.GetGenericComponent<BaseTargetViewer<IGoop>>();
            if (viewer != null)
            {
                if (visible) 
                {
                    viewer.Show(this);
                }
                else
                {
                    viewer.Hide();
                }

            }
        }



        void IGoop.ReverseMove()
        {
            StopMove();

            // Turning the collider off and on resets its contacts, so an overlap can be reported
            // again on the reverse move.
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.GetComponent<Collider2D>().enabled = true;

            // -Direction reverses the direction stored by the last Moving call.
            Move(-Direction);
        }

        public Vector2 Direction { get; private set; }

        public bool IsDead
        {
            get { return isDead; }
            set { isDead = value; }
        }

        public bool IsPausedOnMove
        {
            get { return isPausedOnMove; }
            set { isPausedOnMove = value; }
        }

        public void Init(GoopColor color)
        {
            // Only the first call sets the colour; later calls are ignored.
            if (isInited)
            {
                return;
            }

            this.color = color;
            isInited = true;

        }

        private IEnumerator Moving(Vector2 direction)
        {
            Direction = direction;
            MoveStart(transform.position);
            trigger = GetComponent<ColliderTrigger2D>();
            move = true;
            trigger.TriggerEnter += OnSomethingEnter;
            // Waiting one frame after subscribing lets the first trigger events arrive before
            // stepping begins.
            yield return null;
            while (move)
            {
                if (!IsPausedOnMove)
                {
                    // The move stays active while paused; only the position update is skipped.
                    transform.localPosition += new Vector3(Direction.x, Direction.y, 0) * SPEED * Time.fixedDeltaTime;
                }
                yield return new WaitForFixedUpdate();
            }
            trigger.TriggerEnter -= OnSomethingEnter;
            yield return null;
            // isMoving is cleared before MoveFinished fires, so Move is accepted again from then
            // on.
            isMoving = false;
            yield return new WaitForEndOfFrame();
            MoveFinished(transform.position, this);
            // IsDead is set by GoopDestroyer; a dead goop is hidden and released after its final
            // stop.
            if (IsDead)
            {
                gameObject.SetActive(false);
                Released(this);
            }

            if (!GameSoundController.Instance.StopSound.isPlaying)
            {
                GameSoundController.Instance.StopSound.Play();
            }
        }

        protected virtual void OnSomethingEnter(GameObject something)
        {
            // Stopping only clears the flag, so the loop finishes its current step before ending.
            if (something.layer == OBSTACLE_LAYER)
            {
                move = false;
            }
        }

        public void StopMove()
        {
            trigger.TriggerEnter -= OnSomethingEnter;
            StopAllCoroutines();
            isMoving = false;
        }

        public void Move(Vector2 direction)
        {
            // A Move call while a move is running is ignored. In the short window after isMoving
            // is cleared, StopAllCoroutines ends the previous coroutine before it raises
            // MoveFinished.
            if (!isMoving)
            {
                StopAllCoroutines();
                isMoving = true;
                StartCoroutine(Moving(direction));
                // Removed is raised once for each accepted move.
                EventSender.SendEvent(Removed);
            }
        }

    }
}
