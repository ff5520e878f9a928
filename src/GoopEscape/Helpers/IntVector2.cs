using System;

namespace GoopEscape.Helpers
{
    /// <summary>
    /// Integer cell position or direction on the level grid; compared by value.
    /// </summary>
    [Serializable]
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The sign of each part, so (0, -3) gives (0, -1); zero stays zero and a diagonal keeps
        /// both parts.
        /// </summary>
        public IntVector2 Normalize()
        {
            return new IntVector2(Math.Sign(x), Math.Sign(y));
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 && this == (IntVector2)obj;
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }
    }
}
