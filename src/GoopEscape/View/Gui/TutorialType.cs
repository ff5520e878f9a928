/*
 * Lists five tutorial kinds, with values from zero to four in order.
 */
namespace GoopEscape.View.Gui
{
    public enum TutorialType
    {
        SinglePlayer,
        Multiplayer, 
        Goop, 
        Brackeble,
        Main
    }
}
