using System;

namespace BellaFen.ImageProcessing.Exif
{
    /// <summary>
    /// Orientation tag (0x112): where row 0 and column 0 of the stored picture lie.
    /// </summary>
    public enum ExifOrientation
    {
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8
    }

    /// <summary>
    /// Resolution unit tag (0x128).
    /// </summary>
    public enum ExifUnit
    {
        Undefined = 1,
        Inch = 2,
        Centimeter = 3
    }

    /// <summary>
    /// Flash tag (0x9209) bits.
    /// </summary>
    [Flags]
    public enum ExifFlash
    {
        No = 0,
        Fired = 1,
        StrobeReturnLightDetected = 6,
        On = 8,
        Off = 16,
        Auto = 24,
        FlashFunctionPresent = 32,
        RedEyeReduction = 64
    }

    public enum ExifGpsLatitudeRef
    {
        Unknown,
        North,
        South
    }

    public enum ExifGpsLongitudeRef
    {
        Unknown,
        East,
        West
    }
}
