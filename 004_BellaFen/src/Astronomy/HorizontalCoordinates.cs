/*
 * Pairs an azimuth with an altitude as two plain doubles.
 */
namespace BellaFen.Astronomy
{
    public struct HorizontalCoordinates
    {
        public double Azimuth;
        public double Altitude;
    }
}
