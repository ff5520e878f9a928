/*
 * Declares a generator that builds a two-dimensional grid of logic cells and converts between
 * cells and integer positions.
 */
using GoopEscape.Helpers;
using System.Collections.Generic;

namespace GoopEscape.Logic.LevelGenerator
{
    public interface ILevelGenerator
    {
        IntVector2[] Directions { get; }
        IEnumerable<IntVector2> Path { get; }

        ILogicCell[,] CreateField();

        /// <summary>
        /// The position is passed by ref, so the call can change the caller's value as well as
        /// return a bool.
        /// </summary>
        bool CheckAndClampPosition(ref IntVector2 position);

        ILogicCell GetCell(IntVector2 position);

        IntVector2 GetCellPosition(ILogicCell cell);
    }
}
