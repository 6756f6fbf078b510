using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Integer 2D coordinate, such as a pixel position.
    /// </summary>
    [Serializable]
    public struct Vector2I
    {
        public int X { get; set; }

        public int Y { get; set; }

        public Vector2I(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
