using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BellaFen.Algebra;

namespace BellaFen
{
    /// <summary>
    /// Number conversions and small calculations used across the library. Text is read in the
    /// invariant culture, as the writers of this library produce it.
    /// </summary>
    public static class Helper
    {
        public static double ToDouble(this string s)
        {
            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static float ToFloat(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a number and drops its fraction (toward zero), so "-2.5" gives -2.
        /// </summary>
        public static int ToInt(this string s)
        {
            return (int)Math.Truncate(ToDouble(s));
        }

        /// <summary>
        /// True for invariant number text, including "Infinity" and "NaN".
        /// </summary>
        public static bool IsNumeric(string s)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        public static double ToRad(this double deg)
        {
            return deg * Math.PI / 180.0;
        }

        public static double ToDeg(this double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        /// <summary>
        /// Atan2 that gives 0 where both arguments are 0.
        /// </summary>
        public static double SaveAtan2(double y, double x)
        {
            return x == 0 && y == 0 ? 0 : Math.Atan2(y, x);
        }

        /// <summary>
        /// Centre of gravity (mean) of the points; zero for no points.
        /// </summary>
        public static Vector3D GetCoG(IEnumerable<Vector3D> points)
        {
            var sum = Vector3D.Zero;
            int count = 0;
            foreach (Vector3D point in points)
            {
                sum += point;
                count++;
            }
            return count == 0 ? Vector3D.Zero : sum / count;
        }

        /// <summary>
        /// Median of the values that are numbers (NaN is left out); the mean of the two middle
        /// values for an even count, NaN when none is left.
        /// </summary>
        public static double Median(IList<double> values)
        {
            var sorted = values.Where(v => !double.IsNaN(v)).OrderBy(v => v).ToList();
            if (sorted.Count == 0)
            {
                return double.NaN;
            }
            int middle = sorted.Count / 2;
            return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
        }
    }
}
