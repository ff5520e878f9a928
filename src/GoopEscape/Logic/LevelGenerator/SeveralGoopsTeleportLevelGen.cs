/*
 * Same multi-goop scheme as the plain generator, but built on the teleport generator. Teleport
 * positions are reset per path, and only the first path gets the teleport step.
 */
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;
using System.Collections.Generic;
using UnityLibrary.Extensions;
using UnityEngine;

namespace GoopEscape.Logic.LevelGenerator
{
	public class SeveralGoopsTeleportLevelGen : TeleportLevelGenerator
	{
		public SeveralGoopsTeleportLevelGen( int goopsCount, int steps, int trapsCount, int randomObstaclesCount )
			: base( steps / goopsCount, trapsCount, randomObstaclesCount )
		{
			this.goopsCount = goopsCount;
		}

		protected List<List<IntVector2>> paths = new List<List<IntVector2>>();
		public IEnumerable<List<IntVector2>> Paths { get { return paths; } }

		protected readonly int goopsCount = 1;

		public override ILogicCell[,] CreateField()
		{
			for( int i = 0; i < goopsCount; i++ )
			{
				List<IntVector2> path = new List<IntVector2>();
				paths.Add( path );
				this.path = path;
				teleportsPositions.Clear();
				createPathAttempts = 0;
				CreatePath();
				Debug.Log( "Create path attempts: " + createPathAttempts );

				SetStartExitCells();
				SetExitCellDirection();

				// Setting tStep to -1 means no later step index matches, so later paths get no
				// teleport.
				tStep = -1;
			}

			ShuffleList( paths );

			for( int i = 0; i < goopsCount; i++ )
			{
				path = paths[i];
				SetPathColor( (GoopColor)i );
			}
			CreateRandomElements( CellType.Trap, trapsCount );
			CreateRandomElements( CellType.Obstacle, randomObstaclesCount );

			return field;
		}

		/// <summary>
		/// Swaps each path into the path field so the single-path base check covers all of them.
		/// The caller's path is restored before returning.
		/// </summary>
		protected override bool CheckIntersectWithPath( IntVector2 position )
		{
			List<IntVector2> curPath = path;
			foreach (List<IntVector2> p in paths)
			{
				path = p;
				if (base.CheckIntersectWithPath(position))
				{
					path = curPath;
					return true;
				}
			}

			path = curPath;
			return false;
		}

	}
}
