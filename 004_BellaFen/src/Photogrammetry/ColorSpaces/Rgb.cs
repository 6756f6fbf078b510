namespace BellaFen.Photogrammetry.ColorSpaces
{
    /// <summary>
    /// Red, green and blue channels, normally 0 to 255; out-of-gamut conversions may fall outside.
    /// </summary>
    public struct Rgb
    {
        public int R;
        public int G;
        public int B;

        public Rgb(int r, int g, int b)
        {
            R = r;
            G = g;
            B = b;
        }
    }
}
