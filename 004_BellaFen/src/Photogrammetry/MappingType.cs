namespace BellaFen.Photogrammetry
{
    /// <summary>
    /// How Projection places an image from its 2D-3D matches.
    /// </summary>
    public enum MappingType
    {
        /// <summary>Camera pose guessed from the angles of the rays (CameraPoseGuesser).</summary>
        Seed,
        /// <summary>Picture placed as an orthogonal view from its first three points.</summary>
        Orthogonal
    }

    /// <summary>
    /// The world axis an orthogonal picture is pinned to.
    /// </summary>
    public enum OrthogonalMappingAxisPinning
    {
    }
}
