/*
 * Bounds2D is an axis-aligned 2D box stored as a center and half-size (Extents). Min, Max and Size
 * are computed from those two fields, and setting Min or Max rebuilds both through
 * SetBoundsFromMinAndMax. Encapsulate and Add grow the box to cover points or other boxes, while
 * Contains and Intersects test with inclusive edges.
 */
using System;
using SysMath = System.Math;
using UnityEngine.Serialization;
using UnityEngine;
using BellaFen.Algebra;

namespace BellaFen.Algebra
{
    [Serializable]
    public struct Bounds2D
    {
        [FormerlySerializedAs("extents")]
        public Vector2D Extents;

        [FormerlySerializedAs("center")]
        public Vector2D Center;

        public Vector2D Size
        {
            get
            {
                return Extents * 2;
            }
            set
            {
                this.Extents = value / 2;
            }
        }

        public Vector2D Max
        {
            get
            {
                return this.Center + Extents;
            }
            set
            {
                // If the new Max falls below the current Min, the min is clamped down to it, so
                // that axis collapses to zero width instead of going negative. With Min (0,0),
                // setting Max to (-2,3) gives min (-2,0) and max (-2,3).
                this.SetBoundsFromMinAndMax(Vector2D.Min(value, Min), value);
            }
        }

        public Vector2D Min
        {
            get
            {
                return this.Center - Extents;
            }
            set
            {
                // The new Min is never left above Max: Max is raised to meet it, collapsing that
                // axis to zero width.
                this.SetBoundsFromMinAndMax(value, Vector2D.Max(value, Max));
            }
        }

        public Bounds2D(Vector2D center, Vector2D size)
        {
            Center = center;
            // Extents has to be assigned before the Size setter runs, because a struct constructor
            // must assign every field before using this.
            Extents = new Vector2D();
            Size = size;
        }

        public void SetMinMax(Vector2D newMin, Vector2D newMax)
        {
            this.Min = newMin;
            this.Max = newMax;
        }

        private void SetBoundsFromMinAndMax(Vector2D newMin, Vector2D newMax)
        {
            this.Center = (newMin + newMax) / 2;
            this.Extents = (newMax - newMin) / 2;
        }

        public void Expand(double radius)
        {
            // The radius is added on every side, so Size grows by twice the radius, and a negative
            // radius shrinks the box.
            Extents += new Vector2D(radius, radius);
        }

        public bool Contains(Vector2D point)
        {
            // Edges count as inside, so a point lying exactly on Min or Max returns true.
            return Contains(this.Min, point) && Contains(point, this.Max);
        }

        private bool Contains(Vector2D min, Vector2D max)
        {
            return min.X <= max.X && min.Y <= max.Y;
        }

        public bool Intersects(Bounds2D other)
        {
            // Boxes that only touch along an edge or at a corner count as intersecting.
            return Intersects(this.Min, other.Max) && Intersects(other.Min, this.Max);
        }

        private bool Intersects(Vector2D min, Vector2D max)
        {
            return min.X <= max.X && min.Y <= max.Y;
        }

        /// <summary>
        /// Convert to unity bounds.
        /// </summary>
        /// <returns>Unity's bounds.</returns>
        public Bounds ToUnityBounds()
        {
            return new Bounds(this.Center.ToVector2(), this.Size.ToVector2());
        }

        public void Encapsulate(Vector2D point)
        {
            this.SetMinMax(Vector2D.Min(this.Min, point), Vector2D.Max(this.Max, point));
        }

        public void Encapsulate(Bounds2D bounds)
        {
            // Covering the two opposite corners is enough, since the box then spans every point
            // between them.
            this.Encapsulate(bounds.Center - bounds.Extents);
            this.Encapsulate(bounds.Center + bounds.Extents);
        }

        public void Add(BoundsD bounds)
        {
            // This only lowers Min, which leaves Max unchanged, so this.Max on the next line still
            // reads the old maximum.
            this.Min = new Vector2D(SysMath.Min(this.Min.X, bounds.Min.X), SysMath.Min(this.Min.Y, bounds.Min.Y));
            this.Max = new Vector2D(SysMath.Max(this.Max.X, bounds.Max.X), SysMath.Max(this.Max.Y, bounds.Max.Y));
        }
    }
}
