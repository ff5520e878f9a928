/*
 * Lists eight teleport colors, with values following declaration order from zero.
 */
namespace GoopEscape.Logic.GameField
{
    public enum TeleportColors
    {
        Blue,
        Cyan,
        Green,
        Grey,
        Magenta,
        Orange,
        Red,
        Yellow
    }
}
