/*
 * Holds a position as degrees north and east plus an elevation, and formats each angle as whole
 * degrees, minutes and arc seconds.
 */
using System;

namespace BellaFen.Photogrammetry
{
    public class GlobalPositioningCoordinates
    {
        public double North;
        public double East;
        public double Elevation;

        public GlobalPositioningCoordinates(double north, double east, double elevation)
        {
            North = north;
            East = east;
            Elevation = elevation;
        }

        public string NorthString()
        {
            // Rounds to whole arc seconds. Example: 45.5125 gives 163845, shown as 45° 30′ 45″.
            // The sign is written once in front, so values between −1 and 0 keep it: −0.5 gives
            // -0° 30′ 0″.
            var total = (int)Math.Round(North * 3600);
            var sign = total < 0 ? "-" : "";
            total = Math.Abs(total);
            var degrees = total / 3600;
            total = Math.Abs(total % 3600);
            var minutes = total / 60;
            var seconds = total % 60;
            return sign + degrees + "° " + minutes + "′ " + seconds + "″";
        }

        public string EastString()
        {
            // Works the same way as NorthString. Math.Round rounds half values to even. Example:
            // −122.25 gives −440100 arc seconds, shown as -122° 15′ 0″.
            var total = (int)Math.Round(East * 3600);
            var sign = total < 0 ? "-" : "";
            total = Math.Abs(total);
            var degrees = total / 3600;
            total = Math.Abs(total % 3600);
            var minutes = total / 60;
            var seconds = total % 60;
            return sign + degrees + "° " + minutes + "′ " + seconds + "″";
        }
    }
}
