/*
 * A generator cell stores a writable CellType and IntVector2 direction.
 */
using GoopEscape.Helpers;

namespace GoopEscape.Logic.LevelGenerator
{
    public interface ILogicCell
    {
        CellType CellType { get; set; }
        IntVector2 Direction { get; set; }
    }
}
