/*
 * Builds a field holding several goop routes that must cross each other. CreateRecursivelyField
 * lays the routes one after another on the shared grid. The overridden path walk lets a move stop
 * just before a point of another route instead of an obstacle, and counts such stops as
 * collisions. Whole fields are regenerated until the total reaches minCollisions. Then CreateField
 * gives each shuffled route its own color and scatters traps and obstacles.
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
    public class GoopsCollisionLevelGenerator : SeveralGoopsLevelGenerator
	{
		protected const int MAX_CREATE_FIELD_ATTEMPTS = 50;
		

		protected int createFieldAttempts = 0;

		/// <summary>
		/// Total collisions needed across all routes before a field is accepted.
		/// </summary>
		private int minCollisions = 1;
		/// <summary>
		/// Running total for the current field attempt, added to only by routes that finish all
		/// their moves.
		/// </summary>
		private int collisions = 0;

		public GoopsCollisionLevelGenerator(int goopsCount, int steps, int trapsCount, int randomObstaclesCount)
			: base(goopsCount, steps, trapsCount, randomObstaclesCount)
		{
		}

		public override ILogicCell[,] CreateField()
		{
			float prevTime = Time.realtimeSinceStartup;
			createFieldAttempts = 0;
			collisions = 0;
			CreateRecursivelyField();
			Debug.Log("Create field attempts: " + createFieldAttempts);
			Debug.Log("Create field time: " + (Time.realtimeSinceStartup - prevTime));
			// Shuffling before coloring pairs GoopColor values with routes in random order; route
			// i in the shuffled list gets color i.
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

		private void CreateRecursivelyField()
		{
			// Each attempt starts from an empty grid, so obstacles of a rejected field do not
			// carry over.
			ClearField();
			paths.Clear();
			for (int i = 0; i < goopsCount; i++)
			{
				var curPath = new List<IntVector2>();
				paths.Add(curPath);
				path = curPath;
				createPathAttempts = 0;
				Debug.Log("PATH INDEX: " + i);
				CreatePath();
				Debug.Log("Create path attempts: " + createPathAttempts);
				Debug.Log("Collisions: " + collisions);
				// Marking start and exit before the next route is built takes those cells out of
				// the Free pool for later starts.
				SetStartExitCells();
				SetExitCellDirection();
			}
			// Retries the whole field up to MAX_CREATE_FIELD_ATTEMPTS times; at the limit it logs
			// an error and keeps the last attempt.
			if (collisions < minCollisions) {
				collisions = 0;
				if (createFieldAttempts >= MAX_CREATE_FIELD_ATTEMPTS) {
					Debug.LogError("The field has not created");
					return;
				}
				createFieldAttempts++;
				CreateRecursivelyField();
			}
		}

		/// <summary>
		/// Unlike the base walk, no ShortPathManager is built, and the cell past a stop may be a
		/// point of another route, in which case that route acts as the blocker and no obstacle is
		/// placed.
		/// </summary>
		protected override void CreatePath()
		{
			path.Clear();
			var startPosition = GetRandomFreeCellPosition();
			path.Add(startPosition);
			var currentPosition = startPosition;

			var isPathCreated = false;
			var obstaclePositions = new List<IntVector2>();
			var pathCollisions = 0;
			for (int i = 0; i < steps; i++)
			{
				List<IntVector2> clampedDirections = new List<IntVector2>(directions);
				if (path.Count > 1)
				{
					RemoveDirections(ref clampedDirections);
				}

				isPathCreated = false;

				while (clampedDirections.Count != 0 && !isPathCreated)
				{
					var direction = clampedDirections.Random();
					clampedDirections.Remove(direction);
					var extremelyPosition = GetExtremelyCellPosition(currentPosition, direction);
					if (extremelyPosition == currentPosition)
						continue;
	 
					List<IntVector2> positionsInDirection = GetRandomOrderPositionsInRange(currentPosition, extremelyPosition);
					foreach (var positionInDirection in positionsInDirection)
					{
						if (CheckIntersectWithPath(positionInDirection))
							continue;

						IntVector2 createdObstaclePosition = positionInDirection + direction;
						var isPathContainPos = IsPathsContainPos(createdObstaclePosition);
						// A blocker cell on this route's own segments is rejected unless it is
						// also a point of another route.
						if (CheckIntersectWithPath(createdObstaclePosition) && !isPathContainPos)
							continue;

						// Stops against another route on the first or last move do not count as
						// collisions.
						if (isPathContainPos && i != 0 && i != steps - 1)
						{
							pathCollisions++;
							Debug.Log(string.Format("collision: {0}, {1}", positionInDirection.x, positionInDirection.y));
						}

						if (!isPathContainPos && CheckAndClampPosition(ref createdObstaclePosition) && i < steps - 1 && GetCell(createdObstaclePosition).CellType != CellType.Obstacle)
						{
							SetCellOnPosition(createdObstaclePosition, CellType.Obstacle);
							obstaclePositions.Add(createdObstaclePosition);
						}

						currentPosition = positionInDirection;
						path.Add(currentPosition);
						isPathCreated = true;

						// Collisions are committed only when the last move succeeds, so a route
						// that gets retried adds nothing to the total.
						if (i == (steps - 1))
							collisions += pathCollisions;
						break;
					}
				}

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

		/// <summary>
		/// Walks from first toward second and stops at the first point of another route, returning
		/// only the cell before it; with another route through (0,5), a run from (0,3) to (0,7)
		/// yields just (0,4). Otherwise all cells come back shuffled as in the base.
		/// </summary>
		protected override List<IntVector2> GetRandomOrderPositionsInRange(IntVector2 first, IntVector2 second)
		{
			var direction = (second - first).Normalize();
			List<IntVector2> positionsInRange = new List<IntVector2>();
			IntVector2 currentPos = first;

			while (currentPos != second)
			{
				currentPos = currentPos + direction;

				if (IsPathsContainPos(currentPos))
				{
					positionsInRange.Clear();
					positionsInRange.Add(currentPos - direction);
					return positionsInRange;
				}
				else
				{
					positionsInRange.Add(currentPos);	
				}
			}
			ShuffleList(positionsInRange);
			return positionsInRange;
		}

		/// <summary>
		/// Also skips cells on the current route's segments.
		/// </summary>
		protected override IntVector2 GetRandomFreeCellPosition()
		{
			var field = this.field.Cast<ILogicCell>();
			var availableCells = field.Where(c => c.CellType == CellType.Free && !CheckIntersectWithPath(GetCellPosition(c)));
			return GetCellPosition(availableCells.Random());
		}

		/// <summary>
		/// Collects the corner points of every other route, leaving out each route's last point,
		/// and checks pos against them; lists compare by reference, so only the current route is
		/// excluded. Cells inside a segment are not corners and do not match.
		/// </summary>
		private bool IsPathsContainPos(IntVector2 pos)
        {
			var pathsCollection = this.paths.Where(p => !p.Equals(this.path));
            var finalPointsInExistingPaths = pathsCollection.Select(p => p.Last());
			return pathsCollection
				.SelectMany(x => x)
				.Except(finalPointsInExistingPaths)
				.Contains(pos);
		}
	}
}
