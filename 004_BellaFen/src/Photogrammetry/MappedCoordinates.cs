using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    /// <summary>
    /// Pixel Coordinates on the Screen that project to the Subject
    /// </summary>
    public class MappedCoordinates
    {
        /// <summary>
        /// Pixel X and Y coordinates
        /// </summary>
        public Vector2D TwoD;
        /// <summary>
        /// CAD X,Y,Z coordinates.
        ///  Used in the Orthogonal projector model.
        /// </summary>
        public Vector3D ThreeD;
        /// <summary>
        /// If CAD X,Y,Z coordinates are pinned to a specific axis they will be less accurately Adjusted by the orthogonal model.
        /// </summary>
        public Vector3D ThreeDAxisPinningAdjusted;
    }
}
