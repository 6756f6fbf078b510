namespace BellaFen.ImageProcessing.Exif
{
    /// <summary>
    /// Orientation tag (0x112): where row 0 and column 0 of the stored picture lie.
    /// </summary>
    public enum ExifOrientation
    {
    }

    /// <summary>
    /// Resolution unit tag (0x128).
    /// </summary>
    public enum ExifUnit
    {
    }

    /// <summary>
    /// Flash tag (0x9209) bits.
    /// </summary>
    public enum ExifFlash
    {
    }

    public enum ExifGpsLatitudeRef
    {
    }

    public enum ExifGpsLongitudeRef
    {
    }
}
