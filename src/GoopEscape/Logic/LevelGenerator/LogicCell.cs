/*
 * Holds a cell's type and direction, starting as a Free cell with a default direction.
 */
using GoopEscape.Helpers;

namespace GoopEscape.Logic.LevelGenerator
{
	public class LogicCell : ILogicCell
	{

		public LogicCell()
		{
			CellType = CellType.Free;
			Direction = new IntVector2();
		}

		// :ILogicCell
		public CellType CellType { get; set; }
		public IntVector2 Direction { get; set; }

	}
}
