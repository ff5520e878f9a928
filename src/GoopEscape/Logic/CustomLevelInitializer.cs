/*
 * Builds the playable level when the scene starts. It creates the field over the grid and shows a
 * viewer for it, then builds a LevelController from the Goop components under fieldGORoot. The
 * optional destroyer creator and hints service are given that field and controller. Finally the
 * controller and the hint and undo buttons are displayed, and the scene's placeables are put into
 * cells. The field and controller must exist before PlaceObjectsOnCells runs, because it reads the
 * field and hands the controller to each placeable.
 */
using System.Collections.Generic;
using GoopEscape.Logic.GameField;
using UnityEngine;
using UnityLibrary.Services;
using UnityLibrary.View;
using GoopEscape.Logic.Goops;
using UnityLibrary.Extensions;
using System.Collections;
using GoopEscape.Data.Records;
using System.Linq;
using GoopEscape.Logic.StarRating;
using GoopEscape.View;
using GoopEscape.View.Gui;
using UnityLibrary.Additions;

namespace GoopEscape.Logic
{
    public class CustomLevelInitializer : BaseLevelInitializer
    {
        [SerializeField]
        private Transform fieldGORoot;
        [SerializeField]
        private HintsService hintsService;
        [SerializeField]
        private DestroyerGoopCreator destroyerGoopCreator;
        [SerializeField]
        private StarController starController;

        private LevelController levelController;

        private void Awake()
        {
            // Logs an error when no StarController is assigned; setup in Start still goes ahead
            // and passes the null into LevelController.
            this.Check("starController", starController != null, LogType.Error);

        }

        /// <summary>
        /// Runs as a coroutine, and the first yield defers all setup by one frame.
        /// </summary>
        protected IEnumerator Start()
        {

            yield return null;
            // Creates 8 columns (dimensionX) by 9 rows (dimensionY), positioned relative to the
            // grid's transform.
            field = new Field(8, 9, grid.transform);

            Singletone<Displayer>.Instance.DisplayViewerWithTarget(field as IViewerTarget);

            // GetGoops is called here and again for the hints service; each call queries the scene
            // afresh, so both get the Goop components that exist at that moment.
            levelController = new LevelController(field, GetGoops(), inputBlocker, starController);

            if (destroyerGoopCreator != null)
            {
                destroyerGoopCreator.Init(field, levelController);
            }


            Singletone<Displayer>.Instance.Display(levelController);
            PlaceObjectsOnCells();

            if (hintsService != null)
            {
                hintsService.Init(field, GetGoops(), inputBlocker, levelController);
            }

            Singletone<Displayer>.Instance.Display(typeof(HintsButtonViewer));
            Singletone<Displayer>.Instance.Display(typeof(UndoButtonViewer));

        }

        private IEnumerable<IGoop> GetGoops()
        {
            return fieldGORoot.GetComponentsInChildren<Goop>();
        }


        private void PlaceObjectsOnCells()
        {
            // Only direct children of fieldGORoot are placed; a Placeable nested deeper in the
            // hierarchy is skipped.
            IEnumerable<Placeable> placeables = fieldGORoot.GetComponentsInChildren<Placeable>().Where(p => p.transform.parent == fieldGORoot);

            foreach (var placeable in placeables)
            {
                // With Field as the implementation, a position outside the grid is clamped to the
                // nearest edge cell rather than returning null.
                ICell cell = field.GetCell(placeable.transform.position);
                if (cell != null)
                {
                    cell.Place(placeable);
                }
                // Every placeable receives the controller, including one for which no cell was
                // found.
                placeable.SetLevelController(levelController);
            }
        }
    }

}
