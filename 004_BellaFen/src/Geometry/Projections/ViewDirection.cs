namespace BellaFen.Geometry.Projections
{
    /// <summary>
    /// Describes the direction from which a CAD model is viewed.
    /// </summary>
    public enum ViewDirection
    {
        /// <summary>
        /// Side views come first, then top and bottom, then the eight corner views.
        /// </summary>
        FromNorth,
        FromEast,
        FromSouth,
        FromWest,
        FromTop,
        FromBottom,
        FromTopSouthWest,
        FromTopSouthEast,
        FromTopNorthWest,
        FromTopNorthEast,
        FromBottomSouthWest,
        FromBottomSouthEast,
        FromBottomNorthWest,
        FromBottomNorthEast
    }
}
