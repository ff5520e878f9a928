/*
 * Builds one path per goop on a shared field. Each path is checked for intersection against all
 * paths. The start and exit cells are then recolored, with color indices shuffled across paths.
 */
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;
using System.Collections.Generic;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.LevelGenerator
{
	public class SeveralGoopsLevelGenerator : BaseLevelGenerator
	{
		/// <summary>
		/// Each goop gets steps / goopsCount steps with integer division: 10 steps for 3 goops
		/// gives 3 each. A goopsCount of zero throws.
		/// </summary>
		public SeveralGoopsLevelGenerator( int goopsCount, int steps, 
			int trapsCount, int randomObstaclesCount )
			: base( steps / goopsCount, trapsCount, randomObstaclesCount )
		{
			this.goopsCount = goopsCount;
		}

		protected List<List<IntVector2>> paths = new List<List<IntVector2>>();
		public IEnumerable<List<IntVector2>> Paths { get { return paths; } }

		protected readonly int goopsCount = 1;

		public override ILogicCell[,] CreateField()
		{
			for (int i = 0; i < goopsCount; i++)
			{
				List<IntVector2> path = new List<IntVector2>();
				paths.Add(path);
				this.path = path;
				createPathAttempts = 0;
				CreatePath();

				SetStartExitCells();
				SetExitCellDirection();
			}

			ShuffleList(paths);

			for (int i = 0; i < goopsCount; i++)
			{
				path = paths[i];
				SetPathColor((GoopColor)i);
			}

			CreateRandomElements(CellType.Trap, trapsCount);
			CreateRandomElements(CellType.Obstacle, randomObstaclesCount);

			return field;
		}

		/// <summary>
		/// The base check reads the path field, so each path is swapped in temporarily. The current
		/// one is restored on every exit.
		/// </summary>
		protected override bool CheckIntersectWithPath( IntVector2 position )
		{
			List<IntVector2> curPath = path;
			foreach( List<IntVector2> p in paths )
			{
				path = p;
				if( base.CheckIntersectWithPath( position ) )
				{
					path = curPath;
					return true;
				}
			}

			path = curPath;
			return false;
		}

		/// <summary>
		/// Replaces the start and exit cells with colored copies. An empty path is left uncolored.
		/// </summary>
		protected void SetPathColor(GoopColor goopColor)
		{
			if( path.Count == 0 )
			{
				return;
			}

			IntVector2 pathStartPos = path[0];
			field[pathStartPos.x, pathStartPos.y] = new ColoredLogicCell(GetCell(pathStartPos), goopColor);

			IntVector2 pathExitPos = path[path.Count - 1];
			field[pathExitPos.x, pathExitPos.y] = new ColoredLogicCell(GetCell(pathExitPos), goopColor);
		}

	}
}
