/*
 * Gives ten locations increasing integer values, named as each location's first level.
 */
namespace GoopEscape.Logic
{
    public enum LocationsFirstLevel
    {
        location1 = 1,
        location2 = 18,
        location3 = 35,
        location4 = 54,
        location5 = 72,
        location6 = 90,
        location7 = 108,
        location8 = 126,
        location9 = 144,
        location10 = 162
    }
}
