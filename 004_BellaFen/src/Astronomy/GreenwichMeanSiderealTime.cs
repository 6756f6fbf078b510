using System;

namespace BellaFen.Astronomy
{
    /// <summary>
    /// Represents Greenwich mean sidereal time.
    /// </summary>
    public class GreenwichMeanSiderealTime
    {
        private readonly TimeSpan _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="GreenwichMeanSiderealTime"/> class.
        /// All days begin at noon.
        /// </summary>
        /// <param name="julianDate">Julian date.</param>
        public GreenwichMeanSiderealTime(double julianDate)
        {
            // Current uni time
            double utc = (julianDate - 0.5) % 1 * 24;
            // Julian days start at noon, so subtracting 0.5 moves to midnight. d counts days from
            // JD 2451545.0 to the preceding 0h UT. Example: JD 2451545.25 gives utc 18 and d -0.5.
            double d = Math.Floor(julianDate - 0.5) + 0.5 - 2451545.0;
            double t = d / 36525;
            double gmstHours = (6.697374558 + t * (2400.051336 + 0.000025862 * t) +
                                1.002737909 * utc) % 24;
            _value = TimeSpan.FromHours(gmstHours);
        }

        /// <summary>
        /// Converts Greenwich Mean Sidereal Time to Local Mean Sidereal Time at a given longitude.
        /// </summary>
        /// <param name="longitude">Longitude in radians.</param>
        public TimeSpan ToLocalMeanSiderealTime(double longitude)
        {
          // Longitude is east-positive. 15 degrees equal one hour, so 30° east adds 2 h.
          return TimeSpan.FromHours((_value.TotalHours + Helper.ToDeg(longitude) / 15.0) % 24);
        }

        /// <summary>
        /// To local mean sidereal angle.
        /// </summary>
        /// <param name="longitude">Longitude in radians.</param>
        public double ToLocalMeanSiderealAngle(double longitude)
        { 
          // Multiplies hours by 15 degrees per hour, in radians: 6 h gives π/2.
          return ToLocalMeanSiderealTime(longitude).TotalHours * Helper.ToRad(15);
        }
    }
}
