/*
 * Generates a random slide path on a logic-cell grid in which a linked pair of teleport cells is
 * created at one chosen step. CreatePath grows the path from a random free cell one move at a
 * time. Each move tries a direction, finds the slide end with GetExtremelyCellPosition, picks a
 * stop within that range, and marks the cell past the stop as an obstacle so the slide halts
 * there. A slide that runs into an existing teleport resumes from its linked teleport, and at step
 * tStep CreateTeleport places a new pair. When no direction works, the attempt's obstacles and
 * teleports are cleared and generation restarts until the attempt limit is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoopEscape.Helpers;
using UnityEngine;
using UnityLibrary.Extensions;

namespace GoopEscape.Logic.LevelGenerator
{
    public class TeleportLevelGenerator : BaseLevelGenerator
    {
        /// <summary>
        /// Index of the move that creates the teleport pair; with 3, the fourth move creates it.
        /// </summary>
        protected int tStep = 3;
        /// <summary>
        /// Teleport positions created by CreateTeleport, kept so that a restart can clear them from
        /// the field.
        /// </summary>
        protected List<IntVector2> teleportsPositions = new List<IntVector2>();

        public TeleportLevelGenerator(int steps, int trapsCount, int randomObstaclesCount) : base(steps, trapsCount, randomObstaclesCount) { }

        protected override void CreatePath()
        {
            path.Clear();
            teleportsPositions.Clear();

            IntVector2 startPos = GetRandomFreeCellPosition();
            path.Add(startPos);

            shortPathManager = new ShortPathManager(this, startPos);

            IntVector2 curPos = startPos;

            bool pathCreated = false;
            // Obstacles placed during this attempt, cleared from the field if the attempt
            // restarts.
            List<IntVector2> positions = new List<IntVector2>();
            for (int i = 0; i < steps; ++i)
            {

                List<IntVector2> dirs = new List<IntVector2>(directions);
                if (path.Count > 1)
                    RemoveDirections(ref dirs);

                pathCreated = false;
                // Each remaining direction is tried once, in random order, until one yields a
                // move.
                while (dirs.Count != 0 && !pathCreated)
                {
                    IntVector2 moveDir = dirs.Random();
                    dirs.Remove(moveDir);
                    IntVector2 extremelyCellPos = GetExtremelyCellPosition(curPos, moveDir);

                    // A direction in which the position can't move at all is skipped.
                    if (extremelyCellPos == curPos)
                        continue;

                    List<IntVector2> randComponents = new List<IntVector2>();
                    bool teleportedMove = false;

                    // The cell just beyond the slide end; if it is a teleport, the slide continues
                    // from the linked teleport in the same direction, and both teleport positions
                    // are added to the path.
                    IntVector2 nCellPos = extremelyCellPos + moveDir;
                    if (CheckAndClampPosition(ref nCellPos) && GetCell(nCellPos).CellType == CellType.Teleport)
                    {
                        TeleportLogicCell tCell = (TeleportLogicCell)GetCell(nCellPos);
                        IntVector2 toCellPos = GetCellPosition(tCell.LinkedTeleport);
                        extremelyCellPos = GetExtremelyCellPosition(toCellPos, moveDir);
                        // If nothing is reachable beyond the linked teleport, randComponents stays
                        // empty and this direction yields no move.
                        if (extremelyCellPos != toCellPos)
                        {
                            path.Add(nCellPos);
                            path.Add(toCellPos);
                            randComponents = GetRandomOrderPositionsInRange(toCellPos, extremelyCellPos);
                            teleportedMove = true;
                        }
                    }
                    else
                        randComponents = GetRandomOrderPositionsInRange(curPos, extremelyCellPos);

                    bool teleportCreated = false;
                    // At the teleport step, the first teleport takes one of this move's candidate
                    // stops, and randComponents is replaced by stops reachable beyond the second
                    // teleport.
                    if (i == tStep)
                    {
                        teleportCreated = CreateTeleport(curPos, moveDir, ref randComponents);

                        // Retry generation in seme directions if teleports was setted on top of another teleports/waypoints
                        if (teleportCreated == false)
                        {
                            if (teleportedMove)
                                RemoveTeleportsFromPath();
                            continue;
                        }
                    }

                    // Takes the first candidate stop that is off the path and whose next cell in
                    // the move direction is also off the path; that next cell becomes an obstacle
                    // unless this is the last move, it already is one, or CheckAndClampPosition
                    // rejects it.
                    foreach (var rPos in randComponents)
                    {
                        if (CheckIntersectWithPath(rPos)) continue;

                        IntVector2 fwCellPos = rPos + moveDir;

                        if (CheckIntersectWithPath(fwCellPos))
                            continue;

                        if (CheckAndClampPosition(ref fwCellPos))
                        {
                            if (i < steps - 1 && GetCell(fwCellPos).CellType != CellType.Obstacle)
                            {
                                SetCellOnPosition(fwCellPos, CellType.Obstacle);
                                positions.Add(fwCellPos);
                            }
                        }

                        curPos = rPos;
                        path.Add(curPos);
                        pathCreated = true;
                        break;
                    }

                    // A direction that produced no move takes back the path entries its teleport
                    // handling added, and a pair created during this move is also cleared from the
                    // field.
                    if (teleportCreated && !pathCreated)
                        RemoveTeleportsFromPathAndField();
                    if (teleportedMove && !pathCreated)
                        RemoveTeleportsFromPath();
                }
                // No direction worked, so this attempt's obstacles and teleports are discarded and
                // generation restarts recursively, ending with an error after
                // MAX_CREATE_PATH_ATTEMPTS retries.
                if (!pathCreated)
                {
                    if (createPathAttempts >= MAX_CREATE_PATH_ATTEMPTS)
                    {
                        Debug.LogError("The path has not created");
                        return;
                    }

                    createPathAttempts++;
                    ClearCells(positions);
                    ClearCells(teleportsPositions);
                    CreatePath();
                    return;
                }

            }
        }

        /// <summary>
        /// Places the first teleport on the first acceptable candidate and the second on a random
        /// acceptable free cell, then links them and appends both to the path and to
        /// teleportsPositions. Acceptable means not on the border, not on the path, and with no
        /// teleport anywhere in the same row or column. On success, randPositions holds the stops
        /// reachable beyond the second teleport.
        /// </summary>
        protected bool CreateTeleport(IntVector2 curPos, IntVector2 moveDirection, ref List<IntVector2> randPositions)
        {

            Func<IntVector2, bool> checkPositionFunc = (p) =>
            {
                // Not create on edge
                if (p.x == 0 || p.x == field.GetLength(0) - 1 || p.y == 0 || p.y == field.GetLength(1) - 1)
                {
                    return false;
                }

                // Not create if platform on top
                if (CheckIntersectWithPath(p))
                {
                    return false;
                }

                //Not create near another teleport
                if (ContainCellOnCross(CellType.Teleport, p))
                {
                    return false;
                }

                return true;
            };

            TeleportLogicCell firstTeleport = null;
            foreach (var rPos in randPositions)
            {
                if (checkPositionFunc(rPos))
                {
                    firstTeleport = new TeleportLogicCell();
                    field[rPos.x, rPos.y] = firstTeleport;
                    break;
                }
            }

            if (firstTeleport == null)
                return false;

            TeleportLogicCell secondTeleport = null;
            IEnumerable<ILogicCell> orderedCells = GetRandomOrderFreeCells();
            foreach (var cell in orderedCells)
            {
                IntVector2 rPos = GetCellPosition(cell);

                if (checkPositionFunc(rPos))
                {
                    secondTeleport = new TeleportLogicCell();
                    field[rPos.x, rPos.y] = secondTeleport;
                    curPos = rPos;
                    break;
                }
            }

            // Without a partner, the first teleport is cleared again so the field returns to how
            // it was before the call.
            if (secondTeleport == null)
            {
                ClearCells(new List<IntVector2> { GetCellPosition(firstTeleport) });
                return false;
            }

            firstTeleport.LinkedTeleport = secondTeleport;
            secondTeleport.LinkedTeleport = firstTeleport;

            path.Add(GetCellPosition(firstTeleport));
            teleportsPositions.Add(path.Last());
            Debug.Log(string.Format("Teleport: {0},{1}", path.Last().x, path.Last().y));
            path.Add(GetCellPosition(secondTeleport));
            teleportsPositions.Add(path.Last());
            Debug.Log(string.Format("Teleport: {0},{1}", path.Last().x, path.Last().y));

            IntVector2 extremelyCellPos = GetExtremelyCellPosition(curPos, moveDirection);

            // When false is returned here, both teleports are taken off the field and the path again.
            if (extremelyCellPos == curPos)
            {
                RemoveTeleportsFromPathAndField();
                return false;
            }

            randPositions = GetRandomOrderPositionsInRange(curPos, extremelyCellPos);

            return true;
        }

        /// <summary>
        /// Drops the last two path entries, which are the teleport pair that the move appended.
        /// </summary>
        protected void RemoveTeleportsFromPath()
        {
            Debug.Log("Remove teleports from path");
            for (int i = 0; i < 2; ++i)
            {
                path.RemoveAt(path.Count - 1);
            }
        }

        /// <summary>
        /// Also resets the two cells to plain LogicCells, so the pair must be the last two path
        /// entries when this is called.
        /// </summary>
        protected void RemoveTeleportsFromPathAndField()
        {
            Debug.Log("Remove teleports from path and field");
            for (int i = 0; i < 2; ++i)
            {
                IntVector2 cell = path.Last();
                field[cell.x, cell.y] = new LogicCell();
                path.RemoveAt(path.Count - 1);
            }
        }

        /// <summary>
        /// Returns a new shuffled list of the grid's free cells on each call.
        /// </summary>
        private IEnumerable<ILogicCell> GetRandomOrderFreeCells()
        {
            IEnumerable<ILogicCell> cells = field.Cast<ILogicCell>();
            List<ILogicCell> freeCells = cells.Where(c => c.CellType == CellType.Free).ToList();
            ShuffleList(freeCells);
            return freeCells;
        }

        /// <summary>
        /// Scans outward from pos to the grid edge in every direction, so a teleport anywhere in
        /// the same row or column counts, not only an adjacent one.
        /// </summary>
        private bool ContainCellOnCross(CellType cellType, IntVector2 pos)
        {
            IntVector2 extendPos = pos;
            foreach (var dir in directions)
            {
                extendPos = pos;
                while (true)
                {
                    extendPos += dir;
                    if (!CheckAndClampPosition(ref extendPos))
                    {
                        break;
                    }
                    if (GetCell(extendPos).CellType == cellType)
                        return true;

                }
            }

            return false;
        }
    }
}
