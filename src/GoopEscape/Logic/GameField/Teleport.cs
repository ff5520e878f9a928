/*
 * Moves a goop between a pair of linked teleports. When a goop enters an enabled teleport, it is
 * snapped to the teleport's centre, paused and shrunk to a tenth of its size over half a second.
 * It is then placed on the linked teleport, which is disabled so that the arrival does not send
 * the goop straight back. When a shrunken goop leaves a teleport, that teleport is enabled again.
 * The goop then grows back to full size, resumes moving and re-enables the linked teleport.
 */
using Assets.Scripts.Logic;
using UnityEngine;
using DG.Tweening;
using GoopEscape.Logic.Goops;

namespace GoopEscape.Logic.GameField
{
    public class Teleport : TriggeredPlaceable
    {
        [SerializeField]
        private Teleport linkedTeleport;

        [SerializeField]
        private TeleportColors teleportColor;

        private Animator anim;
        /// <summary>
        /// Cleared on the destination teleport while a goop arrives there; OnExit sets it back.
        /// </summary>
        private bool enable = true;

        private void Start()
        {
            anim = GetComponent<Animator>();
            // The Animator's State integer picks the colour animation from the enum's numeric
            // value.
            anim.SetInteger("State", (int)teleportColor);
        }

        public void LinkTeleport(Teleport teleport)
        {
            linkedTeleport = teleport;
        }

        public void Disable()
        {
            enable = false;
        }

        public void Enable()
        {
            enable = true;
        }

        protected override void OnEnter(GameObject gameObj)
        {
            if (!enable)
            {
                return;
            }

            var goop = gameObj.GetComponent<Goop>();
            if (goop == null)
            {
                return;
            }

            if (!GameSoundController.Instance.TeleportEnterSound.isPlaying)
            {
                GameSoundController.Instance.TeleportEnterSound.Play();
            }

            // A teleport with no link still plays the enter sound but does not move the goop.
            if (linkedTeleport != null)
            {
                goop.transform.position = gameObject.transform.position;
                // Pausing stops the goop's movement loop from moving it while the shrink tween
                // runs.
                goop.IsPausedOnMove = true;
                goop.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f).OnComplete(() => {
                    goop.transform.position = linkedTeleport.transform.position;
                    linkedTeleport.Disable();
                });
            }
        }

        protected override void OnExit(GameObject gameObj)
        {
            Enable();

            // Only a goop shrunk by the enter tween gets the exit handling: x scale 0.1 passes,
            // while 1 returns here.
            if(gameObj.transform.localScale.x > 0.11)
            {
                return;
            }

            // A mirrored goop has x scale -1, which passes the check above, so both full-size
            // facings are excluded here.
            if (gameObj.transform.localScale == new Vector3(-1, 1, 1) || gameObj.transform.localScale == new Vector3(1, 1, 1))
            {
                return;
            }


            if (!GameSoundController.Instance.TeleportExitSound.isPlaying)
            {
                GameSoundController.Instance.TeleportExitSound.Play();
            }

            var goop = gameObj.GetComponent<Goop>();

            // Movement resumes only after the goop has grown back to full size.
            goop.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).OnComplete(() => {
                goop.IsPausedOnMove = false;
                linkedTeleport.Enable();
            });
        }
    }
}
