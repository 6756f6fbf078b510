namespace BellaFen.Algebra
{
    /// <summary>
    /// Vector with signed 64-bit integers as X and Y coordinates.
    /// </summary>
    public class Vector2I64
    {
        /// <summary>
        /// X coordinate.
        /// </summary>
        public long X { get; set; }
    
        /// <summary>
        /// Y coordinate.
        /// </summary>
        public long Y { get; set; }
    
        /// <summary>
        /// Initializes a new instance of the <see cref="Vector2I64"/> class.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        public Vector2I64(long x, long y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector2I64"/> class.
        /// Copies the data from given vector.
        /// </summary>
        /// <param name="pt">Vector2I64 used as a base for new instance data.</param>
        public Vector2I64(Vector2I64 pt)
        {
            // Copies values, so later changes to pt do not affect this instance, and pt must not
            // be null. Because this is a class, plain assignment shares one instance; this
            // constructor gives an independent copy.
            this.X = pt.X;
            this.Y = pt.Y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector2I64"/> class.
        /// Creates default instance with X = 0, Y = 0.
        /// </summary>
        public Vector2I64()
        {
            this.X = 0;
            this.Y = 0;
        }
    }
}
