/*
 * Builds a random 8 by 9 puzzle grid in which one goop travels from a start cell to an exit in a
 * fixed number of straight moves. Each move ends against an obstacle or the field edge.
 * CreateField drives the work. CreatePath walks random perpendicular runs and drops an obstacle
 * just past each stop. Then the start and exit cells are marked, and traps and extra obstacles
 * fill free cells off the route. Finally a ShortPathManager rejects grids whose exit can be
 * reached in fewer moves. The field array, path list and attempt counter are state that every step
 * reads and rewrites, so CreateField must run before the path or solver properties hold data.
 */
using System.Collections.Generic;
using System.Linq;
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;
using GoopEscape.Logic.LevelGenerator;
using UnityEngine;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.LevelGenerator
{

	public class BaseLevelGenerator : ILevelGenerator
	{
		/// <summary>
		/// Cap on the retries counted in createPathAttempts; once it is reached, CreatePath keeps
		/// its partial path instead of starting over.
		/// </summary>
		protected const int MAX_CREATE_PATH_ATTEMPTS = 100;

		#region Fields

		protected const int DIMENSION_X = 8;

		protected const int DIMENSION_Y = 9;

		/// <summary>
		/// Number of straight moves the route takes; a finished path holds steps + 1 points, and
		/// the solver check rejects any grid with a shorter route.
		/// </summary>
		protected readonly int steps;

		protected readonly int trapsCount;

		protected readonly int randomObstaclesCount;

		protected int createPathAttempts = 0;

		/// <summary>
		/// Indexed [x, y]. ClearField fills every entry with a fresh LogicCell, and the constructor
		/// calls it, so entries hold cell objects from construction on.
		/// </summary>
		protected readonly ILogicCell[,] field = new ILogicCell[DIMENSION_X, DIMENSION_Y];

		/// <summary>
		/// Unit moves along +x, -y, -x and +y; RemoveDirections removes entries by comparing
		/// normalized differences against these exact values.
		/// </summary>
		protected readonly IntVector2[] directions = new IntVector2[]
		{
			new IntVector2(1, 0),
			new IntVector2(0, -1),
			new IntVector2(-1, 0),
			new IntVector2(0, 1),
		};

		/// <summary>
		/// Corner points of the route, start first and exit last; consecutive points share a row or
		/// column.
		/// </summary>
		protected List<IntVector2> path = new List<IntVector2>();

		protected ShortPathManager shortPathManager;

		#endregion

		#region Methods

		public BaseLevelGenerator(int steps, int trapsCount, int randomObstaclesCount)
		{
			this.steps = steps;
			this.trapsCount = trapsCount;
			this.randomObstaclesCount = randomObstaclesCount;
			ClearField();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Null until CreatePath has built a ShortPathManager; otherwise asks it for the routes
		/// that end at the exit point.
		/// </summary>
		public IEnumerable<List<IntVector2>> AllPaths 
		{
			get {
				if (shortPathManager != null)
					return shortPathManager.GetPathsToPoint(path.Last());
				return null;
			}	
		}

		public ShortPathManager ShortPathManager {
			get {
				return this.shortPathManager;
			}
		}

		public IEnumerable<IntVector2> Path 
		{
			get {
				return path;
			}
		}

		public IntVector2[] Directions {
			get {
				return this.directions;
			}
		}
		#endregion

		public virtual ILogicCell[,] CreateField()
		{
			createPathAttempts = 0;
			CreatePath();
			Debug.Log("Create path attempts: " + createPathAttempts);
			SetStartExitCells();
			SetExitCellDirection();
			
			// Traps go first, so the obstacle pass afterwards only picks among cells that are
			// still Free.
			CreateRandomElements(CellType.Trap, trapsCount);
			CreateRandomElements(CellType.Obstacle, randomObstaclesCount);
			// CreateLevel runs after every cell type is placed, so the depth check sees the
			// finished grid; if the exit is reachable in fewer than steps moves, the whole grid is
			// rebuilt.
			shortPathManager.CreateLevel(steps);
			// A retry colors its own field, so this call returns it as it is.
			if (shortPathManager.GetMinNodeDepth(path.Last()) < steps) {
				ClearField();
				return CreateField();
			}
			// Random.Range with int arguments excludes the upper bound, so a GoopColor value from
			// 0 to 3 is drawn.
			SetPathColor((GoopColor)Random.Range(0,4));
			return field;
		}

		/// <summary>
		/// Clamps each coordinate into the grid and reports whether nothing changed; (9, -1)
		/// becomes (7, 0) and returns false, while (3, 4) stays and returns true.
		/// </summary>
		public bool CheckAndClampPosition(ref IntVector2 position)
		{
			IntVector2 clampedValue = new IntVector2();
			clampedValue.x = Mathf.Clamp(position.x, 0, field.GetLength(0) - 1);
			clampedValue.y = Mathf.Clamp(position.y, 0, field.GetLength(1) - 1);

			var tempResult = (clampedValue == position);
			position = clampedValue;
			return tempResult;
		}

		/// <summary>
		/// Out-of-range positions are clamped, so this returns the nearest edge cell instead of
		/// failing.
		/// </summary>
		public ILogicCell GetCell(IntVector2 position)
		{
			CheckAndClampPosition(ref position);
			return field[position.x, position.y];
		}

		/// <summary>
		/// Linear search by reference; returns (-1, -1) when the object is not in the grid, which
		/// also holds for a cell whose slot was replaced after the reference was taken.
		/// </summary>
		public IntVector2 GetCellPosition(ILogicCell cell)
		{
			for (int i = 0; i < field.GetLength(0); i++)
			{
				for (int j = 0; j < field.GetLength(1); j++)
				{
					if (field[i, j] == cell)
					{
						return new IntVector2(i, j);
					}
				}
			}
			return new IntVector2(-1, -1);
		}

		/// <summary>
		/// Builds the route one move at a time: a random allowed direction, a random stop along the
		/// free run in that direction, and an obstacle in the cell past the stop so the move ends
		/// there. The ShortPathManager is rebuilt with each new start, so solver state matches the
		/// latest attempt.
		/// </summary>
		protected virtual void CreatePath()
		{
			path.Clear();
			var startPosition = GetRandomFreeCellPosition();
			path.Add(startPosition);
			shortPathManager = new ShortPathManager(this, startPosition);
			var currentPosition = startPosition;

			var isPathCreated = false;
			var obstaclePositions = new List<IntVector2>();
			for (int i = 0; i < steps; i++)
			{
				List<IntVector2> clampedDirections = new List<IntVector2>(directions);
				// From the second move on, both the direction just taken and its reverse are
				// removed, so every turn is perpendicular.
				if (path.Count > 1)
				{
					RemoveDirections(ref clampedDirections);
				}

				isPathCreated = false;

				while (clampedDirections.Count != 0 && !isPathCreated)
				{
					var direction = clampedDirections.Random();
					clampedDirections.Remove(direction);
					// Farthest free cell in this direction; if it equals the current cell nothing
					// is reachable and the next direction is tried.
					var extremelyPosition = GetExtremelyCellPosition(currentPosition, direction);
					if (extremelyPosition == currentPosition)
						continue;
	 
					List<IntVector2> positionsInDirection = GetRandomOrderPositionsInRange(currentPosition, extremelyPosition);
					foreach (var positionInDirection in positionsInDirection)
					{
						// Stops lying on an earlier segment of the route are rejected so the path
						// does not cross itself.
						if (CheckIntersectWithPath(positionInDirection))
							continue;

						IntVector2 createdObstaclePosition = positionInDirection + direction;
						if (CheckIntersectWithPath(createdObstaclePosition))
							continue;

						// An out-of-bounds cell is clamped and gets no obstacle, since the field
						// edge already ends the move; the last move gets none either, and an
						// existing obstacle is reused.
						if (CheckAndClampPosition(ref createdObstaclePosition) && i < steps - 1 && GetCell(createdObstaclePosition).CellType != CellType.Obstacle)
						{
							SetCellOnPosition(createdObstaclePosition, CellType.Obstacle);
							obstaclePositions.Add(createdObstaclePosition);
						}

						currentPosition = positionInDirection;
						path.Add(currentPosition);
						isPathCreated = true;
						break;
					}
				}

				// A dead end restarts the whole route: only the obstacles recorded in this call
				// are reset to empty cells, then CreatePath recurses, each retry counting toward
				// MAX_CREATE_PATH_ATTEMPTS.
				if (!isPathCreated)
				{
					if (createPathAttempts >= MAX_CREATE_PATH_ATTEMPTS) {
						Debug.LogWarning("The path has not created");
						return;
					}
					createPathAttempts++;

					ClearCells(obstaclePositions);
					CreatePath();
					return;
				}
			}
		}

		protected void SetStartExitCells()
		{
			// With fewer than two points there is no route, so no start or exit is marked.
			if (path.Count < 2)
			{
				return;
			}
			SetCellOnPosition(path[0], CellType.Start);
			SetCellOnPosition(path[path.Count - 1], CellType.Exit);
		}

		/// <summary>
		/// Stores the normalized direction from the exit back toward the previous corner; for a
		/// route ending (2,6) then (2,1), the difference (0,5) gives (0,1).
		/// </summary>
		protected void SetExitCellDirection()
		{
			if (path.Count > 1)
			{
				IntVector2 direction = path[path.Count - 2] - (path[path.Count - 1]);
				GetCell(path[path.Count - 1]).Direction = direction.Normalize();
			}
		}

		protected void ClearCells(IEnumerable<IntVector2> cellsPositions)
		{
			foreach (var position in cellsPositions)
			{
				field[position.x, position.y] = new LogicCell();
			}
		}

		/// <summary>
		/// Shuffles a flat copy of all cells and converts the first count Free cells that are off
		/// the route; if too few qualify, fewer than count are placed.
		/// </summary>
		protected void CreateRandomElements(CellType type, int count)
		{
			var createdElementsCount = 0;
			var temp = field.Cast<ILogicCell>().ToList();
			
			ShuffleList(temp);
			foreach (var cell in temp)
			{
				if (createdElementsCount >= count)
					return;
				
				if(cell.CellType == CellType.Free && !CheckIntersectWithPath(GetCellPosition(cell)))
				{
					cell.CellType = type;
					createdElementsCount++;
				}
			}
		}

		/// <summary>
		/// Swaps each index with a random index from the whole list, reordering the list in place.
		/// </summary>
		protected void ShuffleList(System.Collections.IList list)
		{
			for (int i = 0; i < list.Count; i++) {
				int sourceIndex = Random.Range(0, list.Count); 
				object tempValue = list[i];
				list[i] = list[sourceIndex];
				list[sourceIndex] = tempValue;
			}
		}

		protected void RemoveDirections(ref List<IntVector2> directions)
		{
			IntVector2 tempDir = path[path.Count - 2] - path.Last();
			directions.Remove(tempDir.Normalize());

			tempDir = path.Last() - path[path.Count - 2];
			directions.Remove(tempDir.Normalize());
		}

		/// <summary>
		/// Fewer than two points count as no route, so even the start cell is not reported.
		/// Otherwise a position matches when it is the start or lies within any segment; segments
		/// run along one axis, so their bounding box is the segment itself, e.g. (1,3) on
		/// (1,1)-(1,5).
		/// </summary>
		protected virtual bool CheckIntersectWithPath(IntVector2 position)
		{
			if (path.Count < 2)
			{
				return false;
			}

			if (path[0] == position)
			{
				return true;
			}

			for (int i = 0; i < path.Count - 1; i++)
			{
				if (IsPointBetweenPoints(position, path[i], path[i + 1]))
				{
					return true;
				}
			}
			return false;
		}

		protected bool IsPointBetweenPoints(IntVector2 point, IntVector2 firstPoint, IntVector2 secondPoint)
		{
			return IsValueInRange(point.x, firstPoint.x, secondPoint.x) && IsValueInRange(point.y, firstPoint.y, secondPoint.y);
		}

		/// <summary>
		/// Inclusive check with bounds in either order; value 3 with bounds 5 and 1 becomes range
		/// 1..5 and returns true.
		/// </summary>
		protected bool IsValueInRange(int value, int x, int y)
		{
			if (x > y)
			{
				var temp = x;
				x = y;
				y = temp;
			}
			int clampedValue = Mathf.Clamp(value, x, y);

			return value == clampedValue;
		}

		/// <summary>
		/// First and second must share a row or column. Returns every cell after first up to and
		/// including second, shuffled; from (2,2) to (2,5) that is (2,3), (2,4), (2,5) in random
		/// order.
		/// </summary>
		protected virtual List<IntVector2> GetRandomOrderPositionsInRange(IntVector2 first, IntVector2 second)
		{
			var direction = (second - first).Normalize();
			List<IntVector2> positionsInRange = new List<IntVector2>();
			IntVector2 currentPos = first;

			while (currentPos != second)
			{
				currentPos = currentPos + direction;
				positionsInRange.Add(currentPos);
			}
			ShuffleList(positionsInRange);
			return positionsInRange;
		}

		/// <summary>
		/// Picks a random Free cell through the list extension and maps it back to coordinates.
		/// </summary>
		protected virtual IntVector2 GetRandomFreeCellPosition()
		{
			var field = this.field.Cast<ILogicCell>();
			var freeCells = field.Where(c => c.CellType == CellType.Free);
			return GetCellPosition(freeCells.Random());
		}

		protected void ClearField()
		{
			for (int i = 0; i < field.GetLength(0); i++)
			{
				for (int j = 0; j < field.GetLength(1); j++)
				{
					field[i, j] = new LogicCell();
				}
			}
		}

		protected void SetCellOnPosition(IntVector2 position, CellType cell)
		{
			CheckAndClampPosition(ref position);
			field[position.x, position.y].CellType = cell;
		}

		/// <summary>
		/// Wraps the start and exit cells in ColoredLogicCell with one shared color, which pairs
		/// them; FieldGameObjsCreator reads this color when spawning the goop and the exit.
		/// </summary>
		protected void SetPathColor(GoopColor goopColor)
		{
			if (path.Count == 0)
				return;
			IntVector2 start = path[0];
			field[start.x, start.y] = new ColoredLogicCell(GetCell(start), goopColor);
			IntVector2 end = path[path.Count - 1];
			field[end.x, end.y] = new ColoredLogicCell(GetCell(end), goopColor);
		}

		/// <summary>
		/// Steps while the next cell is inside the grid, Free and not a corner of the route, and
		/// returns the last cell that passed; it returns position itself when the first step
		/// already fails.
		/// </summary>
		protected virtual IntVector2 GetExtremelyCellPosition(IntVector2 position, IntVector2 direction)
		{
			IntVector2 currentPosition = position;
			bool checkResult = true;
			while (checkResult)
			{
				position = currentPosition;
				currentPosition = position + direction;
				checkResult &= CheckAndClampPosition(ref currentPosition)
					&& GetCell(currentPosition).CellType == CellType.Free
					&& !path.Contains(currentPosition);
			}
			return position;
		}
	}
}
