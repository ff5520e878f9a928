/*
 * Grid cell that holds at most one placeable. When a placeable is placed, the cell subscribes to
 * its Removed event, so the cell frees itself when that object is removed. Place first
 * unsubscribes from any previous occupant. SomethingPlaced is raised only for a non-null
 * placeable.
 */
using UnityEngine;
using UnityLibrary.Additions;

namespace GoopEscape.Logic.GameField
{
    public sealed class Cell : ICell 
    {
        private IPlaceable currentPlaceable;
        public event System.Action<IPlaceable> SomethingPlaced = (a)=> { };

        private void OnPlaceableRemoved()
        {
            if (currentPlaceable != null)
            {
                currentPlaceable.Removed -= OnPlaceableRemoved;
                currentPlaceable = null;
            }
        }

        #region ICell

        bool ICell.IsBusy
        {
            get { return currentPlaceable != null; }
        }

        /// <summary>
        /// Passing null empties the cell without raising SomethingPlaced. The previous occupant is
        /// unsubscribed either way.
        /// </summary>
        void ICell.Place(IPlaceable placeable)
        {
            if (currentPlaceable != null)
            {
                currentPlaceable.Removed -= OnPlaceableRemoved;
            }

            currentPlaceable = placeable;

            if (currentPlaceable != null)
            {
                currentPlaceable.Removed += OnPlaceableRemoved;
                EventSender.SendEvent (SomethingPlaced, currentPlaceable);
            }
        }

        #endregion

        /// <summary>
        /// The setter assigns the placeable directly, without the Removed subscription or
        /// SomethingPlaced event that Place handles.
        /// </summary>
        public IPlaceable CurrentPlaceable { 
            get {
                return currentPlaceable;
            }
            set {
                currentPlaceable = value;
            }
        }
        #region ICell implementation

        /// <summary>
        /// Same as the placeable being removed: it unsubscribes from the occupant and leaves the
        /// cell empty.
        /// </summary>
        public void Clear ()
        {
            OnPlaceableRemoved ();
        }

        #endregion
    }
}
