/*
 * Explores every move sequence from a start cell as a tree. Each Node is a stopping cell, and its
 * depth equals the number of slides. ShortPathManager grows the tree level by level with the same
 * slide rules used on the generator's field. It answers minimum move counts and the branches
 * leading to a cell. curLevel remembers the built depth so UpdateTree can rebuild after the field
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GoopEscape.Helpers;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.LevelGenerator
{
	public class Node
	{

		public Node( IntVector2 position )
		{
			Position = position;
		}

		public Node ParentNode { get; set; }

		public IntVector2 Position { get; private set; }

		readonly List<Node> childNodes = new List<Node>();

		public void Add( Node node )
		{
			node.ParentNode = this;
			childNodes.Add( node );
		}

		public void Remove( Node node )
		{
			node.ParentNode = null;
			childNodes.Remove( node );
		}

		public void RemoveChildren()
		{
			childNodes.Clear();
		}

		/// <summary>
		/// Collects every node at position by depth-first search, since one cell can be reached by
		/// several branches.
		/// </summary>
		public IEnumerable<Node> GetNodes( IntVector2 position )
		{
			List<Node> nodes = new List<Node>();

			if( Position == position )
			{
				nodes.Add( this );
			}

			foreach( Node node in childNodes )
			{
				nodes.AddRange( node.GetNodes( position ) );
			}

			return nodes;
		}

		public IEnumerable<Node> GetLeaves()
		{
			List<Node> nodes = new List<Node>();
			if( childNodes.Count == 0 )
			{
				nodes.Add( this );
			}

			foreach( Node node in childNodes )
			{
				nodes.AddRange( node.GetLeaves() );
			}

			return nodes;
		}

		/// <summary>
		/// Counts ancestors, so the root has depth 0 and each slide adds one.
		/// </summary>
		public int GetDepth()
		{
			int depth = 0;
			Node node = ParentNode;
			while( node != null )
			{
				depth++;
				node = node.ParentNode;
			}

			return depth;
		}
	}

	public class ShortPathManager
	{
		private ILevelGenerator levelGenerator;
		private Node rootNode;
		private int curLevel;


		public ShortPathManager( ILevelGenerator levelGenerator, IntVector2 startPos )
		{
			this.levelGenerator = levelGenerator;
			rootNode = new Node( startPos );
		}

		/// <summary>
		/// Builds missing levels bottom-up. For example, a tree of depth 0 asked for level 2 first
		/// recurses to level 1, then expands the fresh leaves. Leaves that could not move stay
		/// shallow and are expanded again with the same result.
		/// </summary>
		public void CreateLevel( int level )
		{
			IEnumerable<Node> leaves = rootNode.GetLeaves();
			int maxDepth = leaves.Max( l => l.GetDepth() );
			int levelsToCreate = level - maxDepth;
			if( levelsToCreate < 1 )
			{
				return;
			}

			if( levelsToCreate != 1 )
			{
				CreateLevel( level - 1 );
				leaves = rootNode.GetLeaves();
			}

			foreach( Node leaf in leaves )
			{
				IEnumerable<IntVector2> availableDirections;
				if( leaf.ParentNode == null )
				{
					availableDirections = levelGenerator.Directions;
				}
				else
				{
					// Continuing forward is blocked, since the previous slide already went to its
					// end, and reversing returns to the parent. Both directions are dropped.
					availableDirections = RemoveDirections( leaf.ParentNode.Position, leaf.Position );
				}

				foreach( IntVector2 direction in availableDirections )
				{
					IntVector2 extremeCellPos = GetExtremelyCellPosition( leaf.Position, direction );
					if( extremeCellPos != leaf.Position )
					{
						leaf.Add( new Node( extremeCellPos ) );
					}
				}
			}

			curLevel = level;
		}

		public bool DoShortPathToPoint( IntVector2 position )
		{
			return true;
		}

		/// <summary>
		/// Needed after the field changes, because existing nodes hold slide ends from the old
		/// field.
		/// </summary>
		public void UpdateTree()
		{
			rootNode.RemoveChildren();
			CreateLevel( curLevel );
		}

		/// <summary>
		/// The int.MaxValue seed makes an unreached position return int.MaxValue instead of
		/// throwing on an empty Min.
		/// </summary>
		public int GetMinNodeDepth( IntVector2 position )
		{
			IEnumerable<Node> nodes = rootNode.GetNodes( position );
			List<int> depths = new List<int>();
			depths.Add( int.MaxValue );
			foreach( Node node in nodes )
			{
				depths.Add( node.GetDepth() );
			}

			return depths.Min();
		}

		public IEnumerable<List<IntVector2>> GetPathsToPoint( IntVector2 point )
		{
			IEnumerable<Node> nodes = rootNode.GetNodes( point );
			return GetNodeBranches( nodes );
		}

		public IEnumerable<List<IntVector2>> GetPaths()
		{
			IEnumerable<Node> leaves = rootNode.GetLeaves();
			return GetNodeBranches( leaves );
		}

		/// <summary>
		/// Each branch is rebuilt from the node up through its parents, then reversed so it runs
		/// root-first.
		/// </summary>
		private IEnumerable<List<IntVector2>> GetNodeBranches( IEnumerable<Node> nodes )
		{
			List<List<IntVector2>> branches = new List<List<IntVector2>>();
			foreach( Node node in nodes )
			{
				List<IntVector2> branch = new List<IntVector2>();
				Node curNode = node;
				while( curNode != null )
				{
					branch.Add( curNode.Position );
					curNode = curNode.ParentNode;
				}

				branch.Reverse();
				branches.Add( branch );
			}

			return branches;
		}

		/// <summary>
		/// Slides while the next cell is in range and Free. A linked teleport continues the slide
		/// from its partner when that side can move. A trap cancels the move by returning the
		/// start. An exit is entered only when its Direction is opposite the move, so moving (1,0)
		/// enters an exit facing (-1,0).
		/// </summary>
		private IntVector2 GetExtremelyCellPosition( IntVector2 position, IntVector2 direction )
		{
			IntVector2 startPos = position;
			IntVector2 nextPos = position;
			bool canMove = true;
			while( canMove )
			{
				position = nextPos;
				nextPos = position + direction;
				canMove &= levelGenerator.CheckAndClampPosition( ref nextPos );
				ILogicCell cell = levelGenerator.GetCell( nextPos );

				if( canMove && cell.CellType == CellType.Teleport )
				{
					TeleportLogicCell teleport = cell as TeleportLogicCell;
					if( teleport != null && teleport.LinkedTeleport != null )
					{
						IntVector2 linkedPos = levelGenerator.GetCellPosition( teleport.LinkedTeleport );
						IntVector2 extremePos = GetExtremelyCellPosition( linkedPos, direction );
						if( extremePos != linkedPos )
						{
							return extremePos;
						}
					}
				}

				if( cell.CellType == CellType.Trap )
				{
					return startPos;
				}

				if( cell.CellType == CellType.Exit && cell.Direction == new IntVector2( -direction.x, -direction.y ) )
				{
					return nextPos;
				}

				canMove &= cell.CellType == CellType.Free;
			}

			return position;
		}

		private IEnumerable<IntVector2> RemoveDirections( IntVector2 firstPos, IntVector2 secondPos )
		{
			List<IntVector2> directions = new List<IntVector2>( levelGenerator.Directions );
			IntVector2 forward = secondPos - firstPos;
			directions.Remove( forward.Normalize() );
			IntVector2 backward = firstPos - secondPos;
			directions.Remove( backward.Normalize() );
			return directions;
		}
	}
}
