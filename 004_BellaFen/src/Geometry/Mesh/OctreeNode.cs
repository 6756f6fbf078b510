/*
 * A loose octree that sorts axis-aligned boxes, each carrying a T payload, into nested cubic cells
 * so that overlap queries can skip whole subtrees. The root constructor sizes one cube around
 * every item and inserts them in turn; each insert splits a cell into eight on first use and
 * pushes the item down while it fits inside a child's enlarged bounds. The protected passes
 * OptimizeBounds, MoveSingleChildrenUpwards, TryRemoveIfEmpty and FillUpToLimitInternal then
 * tighten, flatten, prune or merge the finished tree. FindOverlappingItemsByBounds walks the tree
 * breadth first and yields matching items lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Extensions;
using UnityEngine;

namespace BellaFen.Geometry.Mesh
{
    public class OctreeNode<T>
    {
        /// <summary>
        /// Loose bounds are this factor times the size of the node's cell, so an item lying across
        /// a cell border can still fit a child; a cell of size 4 gets loose bounds of size 6.
        /// </summary>
        private const float _looseNodeSizeFactor = 1.5f;
        /// <summary>
        /// Kept at 1 for a tree built from items; AddChildNodes passes each node's value on to its
        /// children.
        /// </summary>
        private readonly float _minimumNodeSize = 1f;
        private readonly List<OctreeBoundingBox<T>> _items = new List<OctreeBoundingBox<T>>();
        private readonly List<OctreeNode<T>> _children = new List<OctreeNode<T>>();
        /// <summary>
        /// The fixed cell, used only to place the eight children; it never changes after
        /// construction.
        /// </summary>
        private readonly BoundsD _nonLooseBounds;
        /// <summary>
        /// What Bounds exposes and what containment, splitting and queries test; it starts as the
        /// scaled cell, and OptimizeBounds may later replace it.
        /// </summary>
        private BoundsD _looseBounds;
        public BoundsD Bounds => _looseBounds;
        public ICollection<OctreeBoundingBox<T>> Items { get; }
        public ICollection<OctreeNode<T>> Children { get; }
        private OctreeNode()
        {
            // Read-only views over the live lists, so callers see later inserts and collapses but
            // cannot edit them.
            Items = _items.AsReadOnly();
            Children = _children.AsReadOnly();
        }
        protected OctreeNode(ICollection<OctreeBoundingBox<T>> items) : this()
        {
            var bounds = default(BoundsD);
            bool first = true;
            foreach (OctreeBoundingBox<T> item in items)
            {
                if (first)
                {
                    bounds = item.Bounds;
                    first = false;
                }
                else
                {
                    bounds.Encapsulate(item.Bounds);
                }
            }
            // A box of size 2×5×3 becomes a 5×5×5 cube that shares the box's Min corner.
            var cubeBounds = GenerateCubeFromBoundingBox(bounds);
            _nonLooseBounds = cubeBounds;
            _looseBounds = CalculateLooseBounds(cubeBounds);

            foreach (OctreeBoundingBox<T> item in items)
            {
                AddItemInternal(item);
            }
        }
        protected OctreeNode(BoundsD bounds) : this()
        {
            _nonLooseBounds = bounds;
            _looseBounds = CalculateLooseBounds(bounds);
        }
        protected OctreeNode(BoundsD bounds, float minimumNodeSize) : this(bounds)
        {
            _minimumNodeSize = minimumNodeSize;
        }
        /// <summary>
        /// Only Size is scaled; the result is what the Bounds property returns.
        /// </summary>
        private static BoundsD CalculateLooseBounds(BoundsD bounds)
        {
            BoundsD newBounds = bounds;
            newBounds.Size = bounds.Size * _looseNodeSizeFactor;
            return newBounds;
        }
        public IEnumerable<OctreeNode<T>> GetAllNodes()
        {
            // Depth-first pre-order: a node is always yielded before its descendants.
            yield return this;

            foreach (OctreeNode<T> child in _children) {
                foreach (OctreeNode<T> n in child.GetAllNodes())
                {
                    yield return n;
                }
            }
        }
        protected static BoundsD GenerateCubeFromBoundingBox(BoundsD box)
        {
            double maxSize = Math.Max(box.Size.X, box.Size.Y);
            maxSize = Math.Max(maxSize, box.Size.Z);
            var cubeBounds = default(BoundsD);
            cubeBounds.SetMinMax(box.Min, box.Min + new Vector3D(maxSize, maxSize, maxSize));
            return cubeBounds;
        }
        public bool HasChildren()
        {
            return _children.Count != 0;
        }
        /// <summary>
        /// Child order must match CalculateChildIndex, whose index is 4·x + 2·y + z with 1 meaning
        /// the positive side: (-,-,-), (-,-,+), (-,+,-) and so on up to (+,+,+). Each child is
        /// centred half the parent's Extents away from the parent's centre on every axis, and the
        /// parent's Extents are passed as its size.
        /// </summary>
        private void AddChildNodes()
        {
            var extents = _nonLooseBounds.Extents / 2;
            var childBounds = _nonLooseBounds.Extents;

            // Front
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X - extents.X, _nonLooseBounds.Center.Y - extents.Y, _nonLooseBounds.Center.Z - extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X - extents.X, _nonLooseBounds.Center.Y - extents.Y, _nonLooseBounds.Center.Z + extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X - extents.X, _nonLooseBounds.Center.Y + extents.Y, _nonLooseBounds.Center.Z - extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X - extents.X, _nonLooseBounds.Center.Y + extents.Y, _nonLooseBounds.Center.Z + extents.Z),
                    childBounds),
                _minimumNodeSize));

            // Back
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X + extents.X, _nonLooseBounds.Center.Y - extents.Y, _nonLooseBounds.Center.Z - extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X + extents.X, _nonLooseBounds.Center.Y - extents.Y, _nonLooseBounds.Center.Z + extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(
                    new Vector3D(_nonLooseBounds.Center.X + extents.X, _nonLooseBounds.Center.Y + extents.Y, _nonLooseBounds.Center.Z - extents.Z),
                    childBounds),
                _minimumNodeSize));
            _children.Add(new OctreeNode<T>(new BoundsD(new Vector3D(_nonLooseBounds.Center.X + extents.X, _nonLooseBounds.Center.Y + extents.Y, _nonLooseBounds.Center.Z + extents.Z),
                    childBounds),
                _minimumNodeSize));
        }
        /// <summary>
        /// An item centred above the node's centre on X and Z but not on Y gets 4 + 1 = 5, the
        /// (+,-,+) child.
        /// </summary>
        private int CalculateChildIndex(BoundsD itemBounds)
        {
            var bestFitChild = 0;

            var center = itemBounds.Center;
            var boundsCenter = Bounds.Center;

            if (center.X > boundsCenter.X)
                bestFitChild += 4;
            if (center.Y > boundsCenter.Y)
                bestFitChild += 2;
            if (center.Z > boundsCenter.Z)
                bestFitChild += 1;

            return bestFitChild;
        }
        protected void AddItemInternal(OctreeBoundingBox<T> item)
        {
            // Nodes split lazily, on the first insert that reaches them.
            if (_children.Count == 0 && CanBoundsBeSplit())
            {
                AddChildNodes();
            }

            OctreeNode<T> fittingChild = null;
            if (_children.Count != 0)
            {
                var bestFitChild = CalculateChildIndex(item.Bounds);

                // An item goes down only when both its Min and Max lie inside the chosen child's
                // loose bounds; otherwise it stays at this node even if another child could hold
                // it.
                if (_children[bestFitChild].Bounds.Contains(item.Bounds.Min) && _children[bestFitChild].Bounds.Contains(item.Bounds.Max))
                {
                    fittingChild = _children[bestFitChild];
                }
            }

            if (fittingChild != null)
            {
                fittingChild.AddItemInternal(item);
            }
            else
            {
                _items.Add(item);
            }
        }
        private bool CanBoundsBeSplit()
        {
            // Tests the loose size, not the cell size: with a minimum of 1, a cell of size 1 has
            // loose size 1.5 and still splits, while its children of size 0.5 have loose size 0.75
            // and never split.
            return Math.Min(Math.Min(Bounds.Size.X, Bounds.Size.Y), Bounds.Size.Z) > _minimumNodeSize;
        }
        /// <summary>
        /// Post-order pass that shrinks each node's loose bounds to the union of its children's
        /// bounds and its own items' bounds, which lets queries prune more.
        /// </summary>
        protected void OptimizeBounds()
        {
            var bounds = default(BoundsD);
            bool notEmpty = false;

            foreach (OctreeNode<T> child in Children)
            {
                child.OptimizeBounds();

                if (!notEmpty)
                {
                    bounds = child.Bounds;
                    notEmpty = true;
                }
                else
                {
                    bounds.Encapsulate(child.Bounds);
                }
            }

            foreach (OctreeBoundingBox<T> item in Items)
            {
                if (!notEmpty)
                {
                    bounds = item.Bounds;
                    notEmpty = true;
                }
                else
                {
                    bounds.Encapsulate(item.Bounds);
                }
            }

            // A node with no children and no items collapses to a zero-size box at its cell
            // centre.
            if (!notEmpty)
            {
                bounds = new BoundsD(_nonLooseBounds.Center, Vector3D.Zero);
            }

            _looseBounds = bounds;
        }
        /// <summary>
        /// Children are processed before the test, so a chain of single-child, item-less nodes has
        /// already been shortened below when this level replaces the child with its only
        /// grandchild.
        /// </summary>
        protected void MoveSingleChildrenUpwards()
        {
            for (int i = 0; i < _children.Count; i++)
            {
                OctreeNode<T> child = _children[i];
                child.MoveSingleChildrenUpwards();

                if (child._children.Count == 1 && child._items.Count == 0)
                {
                    _children[i] = child._children[0];
                }
            }
        }
        protected bool TryRemoveIfEmpty()
        {
            bool canBeRemoved = _items.Count == 0;
            // RemoveAll runs the predicate for every child, so every subtree is pruned even after
            // a non-empty child has been found.
            _children.RemoveAll(c =>
            {
                bool result = c.TryRemoveIfEmpty();
                if (!result)
                {
                    canBeRemoved = false;
                }

                return result;
            });
            // True only when this node holds no items and every child was removed.
            return canBeRemoved;
        }
        /// <summary>
        /// Breadth-first search: a node's items and children are examined only when its bounds
        /// intersect the query box, and each matching item is yielded as soon as it is found.
        /// </summary>
        public IEnumerable<OctreeBoundingBox<T>> FindOverlappingItemsByBounds(BoundsD box)
        {
            var childQueue = new Queue<OctreeNode<T>>(50);
            childQueue.Enqueue(this);
            while (childQueue.Count > 0)
            {
                var node = childQueue.Dequeue();
                if (node.Bounds.Intersects(box))
                {
                    foreach (OctreeBoundingBox<T> item in node._items)
                    {
                        if (box.Intersects(item.Bounds))
                        {
                            yield return item;
                        }
                    }
                    
                    foreach (OctreeNode<T> child in node._children)
                    {
                        childQueue.Enqueue(child);
                    }
                }
            }
        }
        /// <summary>
        /// Post-order merge: itemsLimitValue gives the cost of an item collection, and a node pulls
        /// in all its children's items when none of its descendants changed, some direct child
        /// holds items, and the total cost is at most limit. With Count as the cost and limit 10,
        /// children holding 3 and 4 items plus 2 of its own give 9, so they merge.
        /// </summary>
        protected bool FillUpToLimitInternal(int limit, Func<ICollection<OctreeBoundingBox<T>>, int> itemsLimitValue)
        {
            bool updated = false;
            bool containsContent = false;
            foreach (OctreeNode<T> child in Children)
            {
                updated |= child.FillUpToLimitInternal(limit, itemsLimitValue);
                // Only direct children's Items are checked here; content deeper down is reported
                // through the child's return value instead.
                containsContent |= child.Items.Count > 0;
            }

            if (!updated && containsContent && (Children.Sum((c) => itemsLimitValue(c.Items)) + itemsLimitValue(Items) <= limit))
            {
                // Collapse
                foreach (OctreeNode<T> child in Children)
                {
                    _items.AddRange(child.Items);
                    // The emptied children stay in the tree.
                    child._items.Clear();
                }
                containsContent = false;
                updated = true;
            }

            // True when anything below merged or a direct child still holds items, which stops
            // every ancestor from merging.
            return updated | containsContent;
        }
    }
}
