using System;
using System.Collections.Generic;
using BellaFen.Extensions;

namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// The root of a loose octree: built over a set of items, it hands on to the node's protected
    /// insertion and clean-up steps.
    /// </summary>
    public class Octree<T> : OctreeNode<T>
    {
        public Octree(ICollection<OctreeBoundingBox<T>> items) : base(items)
        {
        }

        public void Add(OctreeBoundingBox<T> item)
        {
            AddItemInternal(item);
        }

        /// <summary>
        /// Drops empty branches, shortens single-child chains and shrinks the bounds to the
        /// content; call it after the last Add.
        /// </summary>
        public void Optimize()
        {
            TryRemoveIfEmpty();
            MoveSingleChildrenUpwards();
            OptimizeBounds();
        }

        public bool FillUpToLimit(int limit, Func<ICollection<OctreeBoundingBox<T>>, int> itemsLimitValue)
        {
            return FillUpToLimitInternal(limit, itemsLimitValue);
        }
    }
}
