/*
 * Builds a randomly generated level when the scene starts: it chooses one of two generator types,
 * creates a Field the size of the generated logic-cell grid under the grid transform, and creates
 * the scene objects and goops from that grid. It then makes a level controller in test mode, keeps
 * its timer and shows viewers for the field and the controller.
 */
using System.Collections.Generic;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using GoopEscape.Logic.LevelGenerator;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.View;

namespace GoopEscape.Logic
{
    public class LevelGeneratorInitializer : BaseLevelInitializer
    {
        [SerializeField]
        protected FieldGameObjsCreator fieldGameObjsCreator;

        protected ILevelGenerator levelGenerator;
        protected ILogicCell[,] logicCellField;

        /// <summary>
        /// Nothing is generated when no objects creator is assigned.
        /// </summary>
        protected virtual void Start()
        {
            levelGenerator = GetRandomLevelGenerator();

            if (fieldGameObjsCreator != null)
            {
                logicCellField = levelGenerator.CreateField();

                field = new Field(logicCellField.GetLength(0), logicCellField.GetLength(1), grid.transform);

                Singletone<Displayer>.Instance.DisplayViewerWithTarget(field as IViewerTarget);

                fieldGameObjsCreator.Create(logicCellField, field);

                LevelController controller = GetLevelController(field, fieldGameObjsCreator.Goops, inputBlocker);

                timer = controller.GetTimer();

                Singletone<Displayer>.Instance.DisplayViewerWithTarget(controller);
            }
        }

        protected virtual LevelController GetLevelController(IField field, IEnumerable<IGoop> goops, GameObject inputBlocker)
        {
            // Passing test as true means a win on a generated level neither saves progress nor
            // reports a score.
            return new LevelController(field, fieldGameObjsCreator.Goops, inputBlocker, true);
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so gen is 0 or 1; likewise, the first
        /// generator argument is 3 or 4.
        /// </summary>
        protected virtual ILevelGenerator GetRandomLevelGenerator()
        {
            int gen = UnityEngine.Random.Range(0, 2);
            switch (gen)
            {
                case 0:
                    return new SeveralGoopsLevelGenerator(UnityEngine.Random.Range(3, 5), UnityEngine.Random.Range(15, 26), UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(5, 10));
                case 1:
                    return new SeveralGoopsTeleportLevelGen(UnityEngine.Random.Range(3, 5), UnityEngine.Random.Range(15, 26), UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(5, 10));
                default:
                    return null;
            }
        }
    }
}
