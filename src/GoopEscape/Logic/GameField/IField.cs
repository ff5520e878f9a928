/*
 * Declares lookups of field cells by world position or grid index, and conversions between grid
 * indices and world positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GoopEscape.Logic.GameField
{
    public interface IField
    {
        IEnumerable<ICell> Cells { get; }

        ICell GetCell(Vector2 worldPosition);
        ICell GetCell(int x, int y);
        Vector3 GetAlignPosition(Vector3 worldPosition);
        Vector3 GetWorldPosition(int x, int y);
    }
}
