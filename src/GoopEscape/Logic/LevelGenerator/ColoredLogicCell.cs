/*
 * Marks a start or exit cell with a goop color while keeping the cell type and direction copied
 * from the cell it replaces.
 */
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;

namespace GoopEscape.Logic.LevelGenerator
{
	public class ColoredLogicCell : LogicCell
	{

		public ColoredLogicCell( GoopColor goopColor )
		{
			GoopColor = goopColor;
		}

		public ColoredLogicCell( ILogicCell cell, GoopColor goopColor ) : this( goopColor )
		{
			Direction = cell.Direction;
			CellType = cell.CellType;
		}

		public GoopColor GoopColor { get; private set; }
	}
}
