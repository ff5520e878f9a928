/*
 * Rectangular grid of cells, each 80 units square in the grid transform's local space, starting at
 * local (0, 0). Cells are stored as [x, y]. A world position is mapped to a cell by converting it
 * to local space and truncating division by the cell size. GetCell clamps indices to the grid's
 * edge, but GetAlignPosition does not. The field also acts as a viewer target, exposing itself as
 * IField.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityLibrary.View;

namespace GoopEscape.Logic.GameField
{
    public sealed class Field : IField, IViewerTarget
    {
        /// <summary>
        /// Side length of a cell in the grid transform's local units.
        /// </summary>
        private const float CELL_SIZE = 80f;

        private readonly ICell[,] cells;
        private readonly Transform gridTransform;

        private readonly int dimensionX;
        private readonly int dimensionY;

        #region IViewerTarget implementation

        System.Type IViewerTarget.TargetType
        {
            get { return typeof(IField); }
        }

        object IViewerTarget.Target
        {
            get { return this; }
        }

        #endregion

        public Field(int dimensionX, int dimensionY, Transform gridTransform)
        {
            this.dimensionX = dimensionX;
            this.dimensionY = dimensionY;
            this.gridTransform = gridTransform;
            // The array is indexed [column, row], matching GetCell(x, y).
            cells = new ICell[dimensionX, dimensionY];

            for (int i = 0; i < dimensionY; ++i)
            {
                for (int j = 0; j < dimensionX; ++j)
                {
                    cells[j, i] = new Cell();
                }
            }
        }

        #region IField

        /// <summary>
        /// Builds a new list on every access, row by row: all x for y = 0 come first, then y = 1,
        /// and so on.
        /// </summary>
        IEnumerable<ICell> IField.Cells
        {
            get
            {
                List<ICell> cellList = new List<ICell>();

                for (int i = 0; i < dimensionY; ++i)
                {
                    for (int j = 0; j < dimensionX; ++j)
                    {
                        cellList.Add(cells[j, i]);
                    }
                }

                return cellList;
            }
        }

        ICell IField.GetCell(Vector2 worldPosition)
        {
            // Without a grid transform, every position resolves to local (0, 0) and so to cell (0,
            // 0).
            Vector2 localPosition = Vector3.zero;

            if (gridTransform != null)
            {
                localPosition = gridTransform.InverseTransformPoint(worldPosition);
            }

            // For example, local (170, 95) gives x = 2 and y = 1. The cast truncates toward zero,
            // so local x from -79 to 79 all map to column 0.
            int x = (int)(localPosition.x / CELL_SIZE);
            int y = (int)(localPosition.y / CELL_SIZE);

            return ((IField)this).GetCell(x, y);
        }

        ICell IField.GetCell(int x, int y)
        {
            // Out-of-range indices snap to the edge. For example, x = 12 on the 8-wide field
            // becomes 7, and x = -1 becomes 0.
            x = Mathf.Clamp(x, 0, dimensionX - 1);
            y = Mathf.Clamp(y, 0, dimensionY - 1);

            return cells[x, y];
        }

        Vector3 IField.GetAlignPosition(Vector3 worldPosition)
        {
            Vector2 localPosition = Vector3.zero;

            if (gridTransform != null)
            {
                localPosition = gridTransform.InverseTransformPoint(worldPosition);
            }

            // These indices are not clamped. A point past the last column, such as local x 700
            // giving x = 8, aligns to a centre outside the grid.
            var x = (int)(localPosition.x / CELL_SIZE);
            var y = (int)(localPosition.y / CELL_SIZE);

            return GetWorldPosition(x, y);
        }

        #endregion

        public Vector3 GetWorldPosition(int x, int y)
        {
            // Half of CELL_SIZE, so the returned point is the cell's centre.
            float halfCellSize = 40;
            // For example, cell (2, 1) gives local (200, 120).
            Vector3 localPosition = new Vector3(x * CELL_SIZE + halfCellSize, y * CELL_SIZE + halfCellSize, 0);
            return gridTransform.TransformPoint(localPosition);
        }
    }
}
