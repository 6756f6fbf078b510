using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    public class ProjectionConfiguration
    {
        public MappingType MappingType;
        public List<MappedCoordinates> MappedCoordinates;

        /// <summary>
        /// View location is calculated by subtracting this vector from the actual value.
        /// </summary>
        public Vector3D Origin3d;
        /// <summary>
        /// Degrees, converted from the radians returned by Angles().
        /// </summary>
        public Vector3D Rotation;

        /// <summary>
        /// ViewPort2d Is Multiplied by normalized coordinates to get pixels.
        /// </summary>
        public Bounds2D ViewPort2d;
        /// <summary>
        /// Origin2d is subtracted from 2d coordinates so that the new origin is zero.
        /// </summary>
        public Vector2D Origin2d;
        public OrthogonalMappingAxisPinning AxisPinning;
        /// <summary>
        /// Number of linear units (foot, m, nm3 pearls)  Per 100 lineal units in the projection.
        /// </summary>
        public double AxisOffset;
        /// <summary>
        /// In orthogonal mode, this is 3D units per 2D unit; in seed mode, it is the caller's
        /// value. Origin2d and ViewPort2d are set only in orthogonal mode.
        /// </summary>
        public double Scale;
    }
}
