/*
 * Spawns scene objects for a generated logic grid and places each on the matching cell of the view
 * field. Create reads every logic cell's type and dispatches to a creator: start cells get a goop,
 * exits a colored exit, and obstacles, traps and teleports their prefabs, all parented under one
 * transform. Teleports are collected during the pass and linked only afterwards, because a partner
 * may not exist until the whole grid has been walked.
 */
using System.Collections.Generic;
using GoopEscape.Logic.Goops;
using GoopEscape.View.Goops;
using GoopEscape.Logic.GameField;
using GoopEscape.View;
using UnityEngine;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.LevelGenerator
{
public class FieldGameObjsCreator : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private Transform fieldObjectsParent;

		[SerializeField]
		private Goop goopPrefab;

		[SerializeField]
		private Obstacle exitPrefab;

		[SerializeField]
		private Obstacle blueExitPrefab;
		[SerializeField]
		private Obstacle redExitPrefab;
		[SerializeField]
		private Obstacle yellowEitPrefab;
		[SerializeField]
		private Obstacle greenExitPrefab;

		[SerializeField]
		private Obstacle obstaclePrefab;

		[SerializeField]
		private Trap trapPrefab;

		[SerializeField]
		private Teleport teleportPrefab;


		/// <summary>
		/// Keyed by logic cell so LinkTeleports can map each LinkedTeleport reference to its
		/// spawned object.
		/// </summary>
		private readonly Dictionary<TeleportLogicCell, Teleport> teleports = new Dictionary<TeleportLogicCell, Teleport>();

		/// <summary>
		/// Image index chosen once per Create, so all obstacles in one level share a look.
		/// </summary>
		private int obstacleValue;
		#endregion
		
		#region Properties
		public IEnumerable<IGoop> Goops {
			get {
				return goops;
			}
		}
		#endregion

		private List<IGoop> goops = new List<IGoop>();
		
		public void Create(ILogicCell[,] logicCellField, IField field)
		{
			// Int Random.Range excludes 16, so the index is 1 to 15.
			obstacleValue = UnityEngine.Random.Range(1, 16);
			for (int i = 0; i < logicCellField.GetLength(0); i++)
			{
				for (int j = 0; j < logicCellField.GetLength(1); j++)
				{
					var cell = field.GetCell(i, j);
					var logicCell = logicCellField[i, j];
					// Free cells and any type not listed spawn nothing.
					switch (logicCell.CellType)
					{
						case CellType.Start:
							CreateGoop(logicCell, cell);
							break;
						case CellType.Exit:
							CreateExit(logicCell, cell);
							break;
						case CellType.Obstacle:
							CreateObstacle(cell);
							break;
						case CellType.Trap:
							CreateTrap(cell);
							break;
						case CellType.Teleport:
							CreateTeleport(logicCell, cell);
							break;
					}
				}
			}
			LinkTeleports();
		}

		public  void SetGoopPrefab(Goop goopPrefab)
		{
			this.goopPrefab = goopPrefab;
		}
		
		private void CreateGoop(ILogicCell logicCell, ICell cell)
		{
			if (goopPrefab == null)
			{
				return;
			}
			var goop = Instantiate(goopPrefab) as Goop;
			// The color comes from the ColoredLogicCell on the start cell, which matches the exit
			// of the same route.
			goop.Init(GetColorFromLogicCell(logicCell));
			GoopViewer viewer = goop.GetComponent<GoopViewer>();
			if (viewer != null)
			{
				viewer.Show(goop);
			}

			SetTransformParent(goop);
			cell.Place(goop);
			goops.Add(goop);
		}
		
		private void CreateExit(ILogicCell logicCell, ICell cell)
		{
			if (exitPrefab == null) {
                return;
            }

			var goopColor = GetColorFromLogicCell(logicCell);
			var exitClone = Instantiate(GetExitPrefabByColor(goopColor)) as Obstacle;
			Exit exit = exitClone.GetComponentInChildren<Exit>();
			if (exit != null)
			{
				var viewer = exitClone.GetComponent<ExitViewer>();
				if (viewer != null)
				{
					viewer.Show(exit);
					viewer.SetState(GetDirection(new Vector3(logicCell.Direction.x, logicCell.Direction.y)));
				}
			}
			SetTransformParent(exitClone);
			cell.Place(exitClone);
			// Points the exit's x axis along the stored direction, turning it toward the cell the
			// route came from.
			exitClone.transform.right = new Vector3(logicCell.Direction.x, logicCell.Direction.y);
			
			// For the left-facing case the angle is set explicitly to a 180 degree turn about z,
			// overriding the rotation the assignment above produced.
			if (logicCell.Direction.x == -1  && logicCell.Direction.y == 0)
				exitClone.transform.eulerAngles = new Vector3(0, 0, 180);
			exitClone.transform.SetSiblingIndex(6);
		}
		/// <summary>
		/// Exact Vector3 comparison on the unit direction; any other value, such as a zero
		/// direction, falls back to Down.
		/// </summary>
		private ExitViewer.ExitAnimationState GetDirection(Vector3 dir) {
			if (dir.Equals(new Vector3(0f, 1f))) {
				return ExitViewer.ExitAnimationState.Up;
			} else if (dir.Equals(new Vector3(0f, -1f))) {
				return ExitViewer.ExitAnimationState.Down;
			} else if (dir.Equals(new Vector3(1f, 0f))) {
				return ExitViewer.ExitAnimationState.Right;
			} else if (dir.Equals(new Vector3(-1f, 0f))) {
				return ExitViewer.ExitAnimationState.Left;
			}
			return ExitViewer.ExitAnimationState.Down;
		}

		/// <summary>
		/// Colors without a matching field return null.
		/// </summary>
		private Obstacle GetExitPrefabByColor(GoopColor color) {
			switch (color)
			{
				case GoopColor.Blue:
					return blueExitPrefab;
				case GoopColor.Green: 
					return greenExitPrefab;
				case GoopColor.Red:
					return redExitPrefab;
				case GoopColor.Yellow:
					return yellowEitPrefab;
				default :
					return null;
			}
		}

		private void CreateObstacle(ICell cell)
		{
			CreateFieldElements(cell, obstaclePrefab);
		}

		/// <summary>
		/// Missing prefabs are skipped; only Obstacle instances receive the shared image index, so
		/// traps keep their prefab look.
		/// </summary>
		private void CreateFieldElements(ICell cell, Placeable prefab)
		{
			if (prefab == null)
			{
				return;
			}
			var fieldElement = Instantiate(prefab) as Placeable;
			var obstacle = fieldElement as Obstacle;
			if (obstacle != null) {
				obstacle.SetImage(obstacleValue);
			}
			SetTransformParent(fieldElement);
			cell.Place(fieldElement);
		}

		private void CreateTrap(ICell cell)
		{
			CreateFieldElements(cell, trapPrefab);
		}

		private void CreateTeleport(ILogicCell logicCell, ICell cell)
		{
			// Only TeleportLogicCell carries the link data; other cells marked Teleport are
			// skipped.
			var teleportLogicCell = logicCell as TeleportLogicCell;
			if (teleportPrefab == null || teleportLogicCell == null)
			{
				return;
			}
			var teleport = Instantiate(teleportPrefab) as Teleport;
			SetTransformParent(teleport);
			cell.Place(teleport);
			teleports.Add(teleportLogicCell, teleport);
			teleport.transform.SetSiblingIndex(6);
		}

		/// <summary>
		/// Every linked partner must also have been spawned, since the dictionary indexer throws
		/// KeyNotFoundException for a missing key.
		/// </summary>
		private void LinkTeleports()
		{
			foreach (var teleport in teleports)
			{
				teleport.Value.LinkTeleport(teleports[teleport.Key.LinkedTeleport]);
			}
		}

		/// <summary>
		/// Falls back to Green with a log message when the cell carries no color.
		/// </summary>
		private GoopColor GetColorFromLogicCell(ILogicCell logicCell)
		{
			var coloredCell = logicCell as ColoredLogicCell;
			if (coloredCell != null)
			{
				return coloredCell.GoopColor;
			}
			Debug.Log("Don't cast to the ColoredLogicCell");
			return GoopColor.Green;
		}

		private void SetTransformParent(MonoBehaviour obj)
		{
			obj.transform.SetParent(fieldObjectsParent);
			obj.transform.ResetLocal();
		}
	}
} 
