/*
 * Enumerates obstacle images as None plus fifteen lettered values, numbered one through fifteen in
 * order.
 */
namespace GoopEscape.Logic.GameField
{
    public enum ObstacleImage
    {
        None = 0,
        A = 1,
        B = 2, 
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        G = 7,
        H = 8,
        I = 9,
        J = 10,
        K = 11,
        L = 12,
        M = 13,
        N = 14,
        O = 15
    }
}
