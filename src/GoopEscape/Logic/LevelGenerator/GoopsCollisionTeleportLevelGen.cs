/*
 * Generates a multi-goop teleport level that is accepted only when at least one goop must stop
 * against another goop's path. CreateField resets the shared counters and calls
 * CreateRecursivelyField, which rebuilds every path on an empty field until enough collisions
 * occur or the retries run out. Only the first path is built with the teleport step tStep.
 * CreatePath adds its collision count to the shared total only once a path is complete. Colors,
 * traps and random obstacles are placed after the last attempt, whether or not it succeeded.
 */
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityLibrary.Extensions;


namespace GoopEscape.Logic.LevelGenerator
{
	public class GoopsCollisionTeleportLevelGen : SeveralGoopsTeleportLevelGen
	{
		protected const int MAX_CREATE_FIELD_ATTEMPTS = 50;

		private int minCollisions = 1;

		protected int createFieldAttempts = 0;
		private int collisions = 0;


		public GoopsCollisionTeleportLevelGen( int goopsCount, int steps, int trapsCount, int randomObstaclesCount )
			: base( goopsCount, steps, trapsCount, randomObstaclesCount )
		{	}

		public override ILogicCell[,] CreateField()
		{
			float time = Time.realtimeSinceStartup;
			createFieldAttempts = 0;
			collisions = 0;
			CreateRecursivelyField();
			Debug.Log( "Create field attempts: " + createFieldAttempts );
			Debug.Log( "Create field time: " + (Time.realtimeSinceStartup - time) );

			ShuffleList( paths );

			for ( int i = 0; i < goopsCount; i++ )
			{
				path = paths[i];
				SetPathColor( (GoopColor)i );
			}
			CreateRandomElements( CellType.Trap, trapsCount );
			CreateRandomElements( CellType.Obstacle, randomObstaclesCount );
			
			return field;
		}

		/// <summary>
		/// tmp keeps tStep because the loop sets it to -1 after the first path, and a retry needs
		/// it restored. With minCollisions at 1, a field whose paths never stop against each other
		/// is discarded and rebuilt, up to MAX_CREATE_FIELD_ATTEMPTS extra rounds, after which the
		/// last field stays.
		/// </summary>
		private void CreateRecursivelyField()
		{
			ClearField();
			paths.Clear();
			int tmp = tStep;
			for( int i = 0; i < goopsCount; i++ )
			{
				List<IntVector2> path = new List<IntVector2>();
				paths.Add(path);
				this.path = path;

				createPathAttempts = 0;
				Debug.Log( "PATH INDEX: " + i );
				CreatePath();
				Debug.Log( "Create path attempts: " + createPathAttempts );
				Debug.Log( "Collisions: " + collisions );

				SetStartExitCells();
				SetExitCellDirection();

				tStep = -1;
			}

			if( collisions < minCollisions )
			{
				collisions = 0;
				tStep = tmp;
				if( createFieldAttempts >= MAX_CREATE_FIELD_ATTEMPTS )
				{
					Debug.LogError( "The field has not created" );
				}
				else
				{
					createFieldAttempts++;
					CreateRecursivelyField();
				}

			}
		}

		/// <summary>
		/// Each step tries random directions until a stop cell lies off every path. The cell just
		/// beyond the stop becomes a new obstacle unless another goop's path already occupies it.
		/// When no direction works, this attempt's obstacles and teleport cells are cleared and the
		/// path restarts through recursion.
		/// </summary>
		protected override void CreatePath()
		{
			path.Clear();
			teleportsPositions.Clear();
			IntVector2 startPos = GetRandomFreeCellPosition();
			path.Add( startPos );
			IntVector2 curPos = startPos;
			bool continueCreate = false;
			int curCollisions = 0;
			List<IntVector2> pendingObstacles = new List<IntVector2>();


			for( int i = 0; i < steps; i++ )
			{
				List<IntVector2> availableDirections = new List<IntVector2>( directions );

				if( path.Count > 1 )
				{
					RemoveDirections( ref availableDirections );
				}
				
				continueCreate = false;
				while( availableDirections.Count != 0 && !continueCreate )
				{
					var direction = availableDirections.Random();
					availableDirections.Remove( direction );
					IntVector2 extremeCellPos = GetExtremelyCellPosition( curPos, direction );

					if( extremeCellPos == curPos )
					{
						continue; // direction blocked
					}

					List<IntVector2> randomOrderPositions = new List<IntVector2>();
					bool isTeleport = false;

					//	Check different cell types on direction
					IntVector2 teleportPosition = extremeCellPos + direction;
					// A slide that ends in front of a teleport continues from the linked teleport.
					// Both teleport cells join the path. If the linked side cannot move, this
					// direction yields no candidates.
					if (CheckAndClampPosition(ref teleportPosition) &&	GetCell(teleportPosition).CellType == CellType.Teleport)
					{
						TeleportLogicCell teleBegin = (TeleportLogicCell)GetCell(teleportPosition);
						IntVector2 teleEndPos = GetCellPosition(teleBegin.LinkedTeleport);
						extremeCellPos = GetExtremelyCellPosition( teleEndPos, direction );
						if( extremeCellPos != teleEndPos )
						{
							path.Add( teleportPosition );
							path.Add( teleEndPos );
							randomOrderPositions = GetRandomOrderPositionsInRange( teleEndPos, extremeCellPos );
							isTeleport = true;
						}
					}
					else{
						randomOrderPositions = GetRandomOrderPositionsInRange( curPos, extremeCellPos );
					}
					bool isTeleCreated = false;
					if (i == tStep)
					{
						isTeleCreated = CreateTeleport( curPos, direction, ref randomOrderPositions );
						if( !isTeleCreated )
						{
							if( isTeleport )
								RemoveTeleportsFromPath();
							continue;
						}
					}

					foreach( IntVector2 possiblePos in randomOrderPositions )
					{
						if( CheckIntersectWithPath(possiblePos) )
						{
							continue; // Intersecting with path on this position
						}
						IntVector2 vector = possiblePos + direction;

						// A blocking cell on another goop's path can hold the goop. Any other path
						// cell there, such as the own path or another path's exit, rejects this
						// stop.
						var isPathIntersect = IsPathsContainPos( vector );
						if( CheckIntersectWithPath( vector ) && !isPathIntersect )
						{
							continue;
						}

						if( isPathIntersect && i != 0 && i != steps - 1 )
						{
							curCollisions++;
							Debug.Log( string.Format( "collision: {0}, {1}", possiblePos.x, possiblePos.y ) );
						}

						if( !isPathIntersect )
						{
							// The new obstacle is remembered so a path restart can remove it. No
							// obstacle is placed on the last step.
							if( CheckAndClampPosition( ref vector )
								&& i < steps - 1// Dont place obstacle just behind the goal
								&& GetCell( vector ).CellType != CellType.Obstacle )
							{
								SetCellOnPosition( vector, CellType.Obstacle );
								pendingObstacles.Add( vector );
							}
						}

						curPos = possiblePos;
						path.Add( curPos );
						continueCreate = true;
						// Counts reach the field total only here, so an abandoned attempt's local
						// counter is simply dropped on restart.
						if( i == steps - 1 )
						{
							collisions += curCollisions;
						}
						break;
					}

					if( isTeleCreated && !continueCreate )
					{
						RemoveTeleportsFromPathAndField();
					}

					if( isTeleport && !continueCreate )
					{
						RemoveTeleportsFromPath();
					}
				}

				if( !continueCreate )
				{
					if( createPathAttempts >= MAX_CREATE_PATH_ATTEMPTS )
					{
						Debug.LogWarning( "The path has not created" );
						return;
					}
					createPathAttempts++;
					ClearCells( pendingObstacles );
					ClearCells( teleportsPositions );
					CreatePath();
					return;
				}
			}
		}

		/// <summary>
		/// Walks one cell at a time from first toward second, excluding first, and returns the
		/// cells shuffled. A cell on another goop's path cuts the walk and leaves only the cell
		/// before it. For example, from (0,0) to (3,0) with another path at (2,0), the result is
		/// just (1,0).
		/// </summary>
		protected override List<IntVector2> GetRandomOrderPositionsInRange( IntVector2 first, IntVector2 second )
		{
			IntVector2 direction = (second - first).Normalize();

			List<IntVector2> result = new List<IntVector2>();

			IntVector2 curPos = first;

			while( curPos != second )
			{
				curPos += direction;

				if( IsPathsContainPos( curPos ) )
				{
					result.Clear();
					result.Add( curPos - direction );
					return result;
				}

				result.Add( curPos );
			}

			ShuffleList( result );
			return result;
		}

		protected override IntVector2 GetRandomFreeCellPosition()
		{
			var cells = field.Cast<ILogicCell>();
			var freeCells = cells.Where( c => c.CellType == CellType.Free && !CheckIntersectWithPath( GetCellPosition( c )));
			return GetCellPosition( freeCells.Random() );
		}

		/// <summary>
		/// The current path is skipped by reference, so path must be the same list object stored in
		/// paths.
		/// </summary>
		private bool IsPathsContainPos( IntVector2 pos )
		{
			var otherPaths = paths.Where( p => p != path );
			var ends = otherPaths.Select( p => p.Last() );
			return otherPaths.SelectMany( x => x ).Where( p => GetCell(p).CellType != CellType.Teleport).Except(ends).Contains( pos);
		}
	}
}
