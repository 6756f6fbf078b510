using BellaFen.Algebra;

namespace BellaFen.Extensions
{
    /// <summary>
    /// An item of an octree: the payload and the box by which the tree places and finds it.
    /// </summary>
    public class OctreeBoundingBox<T>
    {
        public BoundsD Bounds { get; }
        public T Item { get; }

        public OctreeBoundingBox(BoundsD bounds, T item)
        {
            Bounds = bounds;
            Item = item;
        }
    }
}
