using System;
using System.Collections.Generic;
using UnityEngine;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Axis-aligned box kept as centre and extents (half the size), the 3D counterpart of Bounds2D.
    /// </summary>
    [Serializable]
    public struct BoundsD
    {
        public Vector3D Center;

        public Vector3D Extents;

        public Vector3D Size
        {
            get => Extents * 2;
            set => Extents = value / 2;
        }

        public Vector3D Min
        {
            get => Center - Extents;
            // As in Bounds2D, a min above the current max drags the max up with it.
            set => SetMinMax(value, MaxOf(value, Max));
        }

        public Vector3D Max
        {
            get => Center + Extents;
            // A max below the current min pulls the min down with it.
            set => SetMinMax(MinOf(value, Min), value);
        }

        public BoundsD(Vector3D center, Vector3D size)
        {
            Center = center;
            Extents = size / 2;
        }

        public void SetMinMax(Vector3D newMin, Vector3D newMax)
        {
            Center = (newMin + newMax) / 2;
            Extents = (newMax - newMin) / 2;
        }

        /// <summary>
        /// Grows the box to cover the other one as well.
        /// </summary>
        public void Encapsulate(BoundsD bounds)
        {
            SetMinMax(MinOf(Min, bounds.Min), MaxOf(Max, bounds.Max));
        }

        /// <summary>
        /// Same union as Encapsulate.
        /// </summary>
        public void Add(BoundsD bounds)
        {
            Encapsulate(bounds);
        }

        /// <summary>
        /// Each side moves out by amount, so the size grows by twice amount.
        /// </summary>
        public void Expand(double amount)
        {
            Extents += new Vector3D(amount, amount, amount);
        }

        /// <summary>
        /// Points on the faces count as inside.
        /// </summary>
        public bool Contains(Vector3D point)
        {
            Vector3D min = Min, max = Max;
            return min.X <= point.X && point.X <= max.X && min.Y <= point.Y && point.Y <= max.Y && min.Z <= point.Z && point.Z <= max.Z;
        }

        /// <summary>
        /// Boxes that only touch count as intersecting.
        /// </summary>
        public bool Intersects(BoundsD other)
        {
            Vector3D min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            return min.X <= otherMax.X && otherMin.X <= max.X && min.Y <= otherMax.Y && otherMin.Y <= max.Y && min.Z <= otherMax.Z && otherMin.Z <= max.Z;
        }

        /// <summary>
        /// Swaps Y and Z, which turns engine coordinates into engineering ones and back.
        /// </summary>
        public BoundsD ToEngineeringCoordinates()
        {
            return new BoundsD { Center = Center.ToEngineeringCoordinates(), Extents = Extents.ToEngineeringCoordinates() };
        }

        public Bounds ToUnityBounds()
        {
            return new Bounds(Center.ToVector3(), Size.ToVector3());
        }

        /// <summary>
        /// The six face planes with their normals pointing out, so inside points are inner to all.
        /// </summary>
        public IEnumerable<Plane> Planes()
        {
            Vector3D min = Min, max = Max;
            yield return new Plane(min, new Vector3D(-1, 0, 0));
            yield return new Plane(max, new Vector3D(1, 0, 0));
            yield return new Plane(min, new Vector3D(0, -1, 0));
            yield return new Plane(max, new Vector3D(0, 1, 0));
            yield return new Plane(min, new Vector3D(0, 0, -1));
            yield return new Plane(max, new Vector3D(0, 0, 1));
        }

        private static Vector3D MinOf(Vector3D a, Vector3D b) => new Vector3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));

        private static Vector3D MaxOf(Vector3D a, Vector3D b) => new Vector3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }
}
