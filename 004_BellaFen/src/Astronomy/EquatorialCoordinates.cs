using System;

namespace BellaFen.Astronomy
{
    /// <summary>
    /// Represents equatorial coordinates.
    /// </summary>
    public struct EquatorialCoordinates
    {
        /// <summary>
        /// Right ascension in radians.
        /// </summary>
        public double RightAscension;

        /// <summary>
        /// Declination in radians.
        /// </summary>
        public double Declination;

        /// <summary>
        /// Converts to horizontal coordinates.
        /// </summary>
        /// <param name="latitude">Latitude in radians.</param>
        /// <param name="localMeanSiderealTime">Local mean sidereal angle in radians.</param>
        public HorizontalCoordinates ToHorizontalCoordinates(double latitude, double localMeanSiderealTime)
        {
            var cosDec = Math.Cos(Declination);
            var sinDec = Math.Sin(Declination);
            // Hour angle. It is negative before the object crosses the meridian.
            var ha = localMeanSiderealTime - RightAscension;
            var cosHa = Math.Cos(ha);
            var sinHa = Math.Sin(ha);
            var cosLat = Math.Cos(latitude);
            var sinLat = Math.Sin(latitude);

            // Azimuth counts from north through east: due south gives π, due east π/2, due west
            // -π/2. The result lies in (-π, π].
            return new() {
                             Azimuth = (Math.Atan2(-cosDec * sinHa, sinDec * cosLat - cosDec * cosHa * sinLat)) % Helper.ToRad(360),
                             Altitude = Math.Asin(sinDec * sinLat + cosDec * cosHa * cosLat)
                         };
        }
    }
}
