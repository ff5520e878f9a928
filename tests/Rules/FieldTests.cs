/*
 * Maps between the cells of an 8 by 9 field and world positions through a grid transform placed at
 * (100, 50) and scaled by 0.5.
 */
using System.Linq;
using GoopEscape.Logic.GameField;
using UnityEngine;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    public class FieldTests : GameTest
    {
        [Fact]
        public void CellsMapToAndFromWorldPositionsThroughTheGrid()
        {
            var grid = new GameObject("grid").transform;
            grid.position = new Vector3(100, 50, 0);
            grid.localScale = new Vector3(0.5f, 0.5f, 1);
            var field = new Field(8, 9, grid);
            IField cells = field;
            var byIndex = cells.Cells.ToList();

            // 8 columns times 9 rows gives 72 cells.
            Assert.Equal(72, byIndex.Count);
            for (var y = 0; y < 9; y++)
                for (var x = 0; x < 8; x++)
                {
                    // Cells are listed row by row, so cell (x, y) is at index y * 8 + x.
                    Assert.Same(byIndex[y * 8 + x], cells.GetCell(x, y));
                    // A cell's world centre leads back to the same cell.
                    Assert.Same(cells.GetCell(x, y), cells.GetCell((Vector2)field.GetWorldPosition(x, y)));
                }

            // Cell (2, 3) has its centre at local (200, 280).
            Assert.True(new Vector3(200, 190, 0) == field.GetWorldPosition(2, 3));
            // (181, 172) lies inside cell (2, 3), so it aligns to that cell's centre at (200,
            // 190); Unity's Vector3 == compares the two approximately.
            Assert.True(field.GetWorldPosition(2, 3) == cells.GetAlignPosition(new Vector3(181, 172, 0)));
            // A point far outside the field falls to the nearest edge cell: x 5000 gives column 7
            // and y -5000 gives row 0.
            Assert.Same(cells.GetCell(7, 0), cells.GetCell(new Vector2(5000, -5000)));
        }
    }
}
