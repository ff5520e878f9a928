/*
 * Init must run first: it takes the persistent pouch from the service container and stores the
 * field and level controller that CreateGoop relies on. A click while IsCreatorActive is set goes
 * to CreateGoop. That method spawns the goop under gameFieldTransform and snaps it to the centre
 * of the clicked cell. It then adds the goop to the level controller, turns the creator off,
 * spends one pouch unit, saves all data and raises GoopCreated. The viewer listens to GoopCreated
 * to refresh its count display.
 */
using ValviLix.UnityTimers;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;

namespace GoopEscape.Logic
{
    /// <summary>
    /// Lets the player drop a destroyer goop on the field by clicking while the creator is active;
    /// each drop costs one unit of the DestroyerGoop resource from the persistent pouch.
    /// </summary>
    public class DestroyerGoopCreator : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised when nothing has subscribed.
        /// </summary>
        public event Action GoopCreated = () => { };


        [SerializeField]
        private GoopDestroyer goopDestroyerPrefab;

        [SerializeField]
        private Transform gameFieldTransform;

        private IField field;
        private IPouch<int> pouch;
        private LevelController levelController;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (IsCreatorActive)
            {
                CreateGoop(eventData.position);
            }
        }

        /// <summary>
        /// The viewer also writes this value, and it can hold 1 for an unused free goop while the
        /// pouch holds 0.
        /// </summary>
        public int GoopsCount { get; set; }
        public bool IsCreatorActive { get; set; }


        public void CreateGoop(Vector3 position)
        {
            // Spawns at the origin and is parented with worldPositionStays false. Its world
            // position is set only after parenting, from the clicked cell's centre.
            GoopDestroyer goop = Instantiate(goopDestroyerPrefab, Vector3.zero, Quaternion.identity) as GoopDestroyer;
            goop.transform.SetParent(gameFieldTransform, false);
            goop.transform.position = field.GetAlignPosition(position);

            levelController.AddGoop(goop);

            // Creation is one-shot: the player must activate the creator again before placing
            // another goop.
            IsCreatorActive = false;
            // The result of TryDecreaseResource is not checked. The goop has already been placed,
            // and GoopsCount is then re-read from whatever the pouch holds.
            pouch.TryDecreaseResource((int)PouchKeys.DestroyerGoop, 1);
            GoopsCount = pouch.GetResource((int)PouchKeys.DestroyerGoop);

            Container.Get<SaveLoadService>().SaveAllData();
            RaiseGoopCreated();
        }


        /// <summary>
        /// If the container has no pouch, GoopsCount keeps its previous value. CreateGoop, however,
        /// uses the pouch without a null check.
        /// </summary>
        public void Init(IField field, LevelController levelController)
        {
            pouch = Container.Get<PersistIntPouch>();
            this.field = field;
            this.levelController = levelController;


            IsCreatorActive = false;
            if (pouch != null)
            {
                GoopsCount = pouch.GetResource((int)PouchKeys.DestroyerGoop);
            }
            // Raised even though no goop was created, so listeners refresh their display with the
            // initial count.
            RaiseGoopCreated();
        }

        private void RaiseGoopCreated()
        {
            if (GoopCreated != null)
            {
                GoopCreated();
            }
        }
    }
}
