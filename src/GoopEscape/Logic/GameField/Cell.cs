using UnityEngine;
using UnityLibrary.Additions;

namespace GoopEscape.Logic.GameField
{
    /// <summary>
    /// One field cell holding at most one placeable; it clears itself when that placeable raises
    /// Removed.
    /// </summary>
    public sealed class Cell : ICell 
    {
        private IPlaceable currentPlaceable;
        public event System.Action<IPlaceable> SomethingPlaced = (a)=> { };

        private void OnPlaceableRmoved()
        {
            if (currentPlaceable != null)
            {
                currentPlaceable.Removed -= OnPlaceableRmoved;
                currentPlaceable = null;
            }
        }

        #region ICell

        bool ICell.IsBusy
        {
            get { return currentPlaceable != null; }
        }

        void ICell.Place(IPlaceable placeable)
        {
            // Unsubscribes from the previous occupant so its later removal cannot clear the new
            // one.
            if (currentPlaceable != null)
            {
                currentPlaceable.Removed -= OnPlaceableRmoved;
            }

            currentPlaceable = placeable;

            // Placing null empties the cell without raising SomethingPlaced.
            if (currentPlaceable != null)
            {
                currentPlaceable.Removed += OnPlaceableRmoved;
                EventSender.SendEvent (SomethingPlaced, currentPlaceable);
            }
        }

        #endregion

        public IPlaceable CurrentPlaceble { 
            get {
                return currentPlaceable;
            }
            // Setting this bypasses the Removed subscription and the SomethingPlaced event.
            set {
                currentPlaceable = value;
            }
        }
        #region ICell implementation

        public void Clear ()
        {
            OnPlaceableRmoved ();
        }

        #endregion
    }
}
