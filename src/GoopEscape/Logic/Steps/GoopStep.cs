/*
 * Records one goop move so it can be undone: the cell it left, the cell it entered, and any object
 * it destroyed along with that object's cell. Undo restores the destroyed object, spends one Undo
 * resource, clears the entered cell, puts the goop back and saves all data.
 */
using GoopEscape.Logic.GameField;
using UnityLibrary.Additions;
using UnityLibrary.Services;

namespace GoopEscape.Logic.Steps
{
	public class GoopStep
	{
		private readonly IPlaceable placeable;
		private readonly ICell previousCell;
		private readonly ICell currentCell;

		private readonly IPlaceable destroyedObj;
		private readonly ICell destroyedObjPlace;

		public GoopStep(ICell previousCell, ICell currentCell, IPlaceable placeable, IPlaceable destroyedObj, ICell destroyedObjPlace)
		{
			this.previousCell = previousCell;
			this.currentCell = currentCell;
			this.placeable = placeable;
			this.destroyedObj = destroyedObj;
			this.destroyedObjPlace = destroyedObjPlace;
		}

		public IPlaceable Placeable
		{
			get { return placeable; }
		}

		public void Undo()
		{
			if (destroyedObj != null)
			{
				destroyedObj.Activate(destroyedObjPlace);
			}

            var persistResources = Container.Get<PersistIntPouch>() as UnityLibrary.Metagame.Pouch.IPouch<int>;
			persistResources.TryDecreaseResource((int)PouchKeys.Undo, 1);

			if (currentCell != null)
				currentCell.Place(null);

			// If something else now occupies the previous cell, the goop isn't placed back.
			if (!previousCell.IsBusy)
				previousCell.Place(placeable);

            Container.Get<SaveLoadService>().SaveAllData();
		}
	}
}
