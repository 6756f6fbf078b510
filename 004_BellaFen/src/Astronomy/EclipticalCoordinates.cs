/*
 * Converts ecliptic longitude and latitude to equatorial right ascension and declination by
 * rotating through the obliquity of the ecliptic, evaluated for the given Julian dynamical time.
 */
using System;

namespace BellaFen.Astronomy
{
    /// <summary>
    /// Represents coordinates of object.
    /// </summary>
    public struct EclipticalCoordinates
    {
        /// <summary>
        /// Longitude in radians.
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Latitude in radians.
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Converts to equatorial coordinates.
        /// </summary>
        /// <param name="tdt">Julian dynamical time.</param>
        public EquatorialCoordinates ToEquatorialCoordinates(double tdt)
        {
            var t = (tdt - 2451545.0) / 36525;
            var avgObliquity = 23 + 26 / 60d + 21.448 / 3600d;
            // t counts Julian centuries from JD 2451545.0. The polynomial in t yields arcseconds,
            // hence the division by 3600 before converting to radians.
            var epsilon = Helper.ToRad(avgObliquity + (-46.815 + (-0.0006 + 0.00181 * t) * t) * t / 3600);
            var sinEps = Math.Sin(epsilon);
            var cosEps = Math.Cos(epsilon);


            var sinX = Math.Sin(Longitude);
            var cosX = Math.Cos(Longitude);

            var sinY = Math.Sin(Latitude);
            var cosY = Math.Cos(Latitude);
            var tanY = Math.Tan(Latitude);

            // Atan2 yields (-π, π] and % keeps the dividend's sign, so the right ascension stays
            // in that range.
            var ra = Math.Atan2(sinX * cosEps - tanY * sinEps, cosX) % Helper.ToRad(360);
            var dec = Math.Asin(sinY * cosEps + cosY * sinEps * sinX);

            return new()
                   {
                       RightAscension = ra,
                       Declination = dec
                   };
        }
    }
}
