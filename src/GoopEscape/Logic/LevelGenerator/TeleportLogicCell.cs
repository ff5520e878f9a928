/*
 * Teleport cell paired through LinkedTeleport, whose position continues a goop's slide.
 */
using GoopEscape.Helpers;
using GoopEscape.Logic;
using UnityEngine;


namespace GoopEscape.Logic.LevelGenerator
{
	public class TeleportLogicCell : LogicCell
	{

		public TeleportLogicCell()
		{
			CellType = CellType.Teleport;
		}

		public TeleportLogicCell LinkedTeleport { get; set; }
	}
}
