/*
 * Estimates the Sun's horizontal position for a UTC instant and a site. It derives an ecliptic
 * longitude from elapsed tropical years, then converts it to equatorial and then horizontal
 * coordinates.
 */
using System;

namespace BellaFen.Astronomy
{
    /// <summary>
    /// Calculates the sun's position.
    /// </summary>
    public class Sun
    {
    
        /// <summary>
        /// Sun's position.
        /// </summary>
        /// <param name="dateTime">Date and time in universal coordination time.</param>
        public HorizontalCoordinates SunPosition(DateTime dateTime, Wgs84Coordinates wgs84Coordinates) {
            // ToOADate ignores DateTime.Kind, so callers must pass UTC. Adding 2415018.5 turns the
            // day count into a Julian date.
            double julianDate = dateTime.ToOADate() + 2415018.5;
            double julianEphemerisDay = julianDate + 65 / 3600d / 24d;
            double t = (julianEphemerisDay - 2447891.5) / 365.242191;
            double m0 = Helper.ToRad(279.403303);
            double p0 = Helper.ToRad(282.768422);

            double t2 = t * Helper.ToRad(360) + m0 - p0;
            double trueAnomaly = t2 + 0.033426 * Math.Sin(t2);

            // Latitude is 0, so the Sun lies on the ecliptic. The equatorial step uses the
            // ephemeris day and the sidereal angle uses the plain Julian date.
            return new EclipticalCoordinates() {
                                                   Longitude = (trueAnomaly + p0) % Helper.ToRad(360),
                                                   Latitude = 0
                                               }.ToEquatorialCoordinates(julianEphemerisDay).ToHorizontalCoordinates(wgs84Coordinates.Latitude, new GreenwichMeanSiderealTime(julianDate).ToLocalMeanSiderealAngle(wgs84Coordinates.Longitude));
        }
    }
}
