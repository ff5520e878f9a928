using System;

namespace GoopEscape.Logic.GameField
{
    /// <summary>
    /// A cell holds at most one occupant in CurrentPlaceable. Place and Clear change it, and the
    /// public setter also lets callers replace it directly.
    /// </summary>
    public interface ICell
    {
        /// <summary>
        /// Event chesk if something placed on this cell
        /// </summary>
        event Action<IPlaceable> SomethingPlaced;

        /// <summary>
        /// Current state of cell.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Property with current placeble object in this cell.
        /// </summary>
        IPlaceable CurrentPlaceable { get; set; }

        /// <summary>
        /// Method for placing somethinf on this cell.
        /// </summary>
        /// <param name="placeable"> Object for placing </param>
        void Place(IPlaceable placeable);

        /// <summary>
        /// Remove current placed object.
        /// </summary>
        void Clear();
    }
}
