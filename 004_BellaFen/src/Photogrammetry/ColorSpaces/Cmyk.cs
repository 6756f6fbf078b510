/*
 * Holds a four-channel ink color whose property setters clamp each channel to the range 0 to 1,
 * and converts it to a System.Drawing.Color or to the project's Rgb type. Both conversions compute
 * each of red, green and blue as (1 − ink)·(1 − K)·255 and round it to an integer. Equality
 * compares all four channels exactly, so two values that differ only by floating-point noise are
 * unequal.
 */
using System;
using System.Drawing;

namespace BellaFen.Photogrammetry.ColorSpaces
{
    /// <summary>
    /// The printing process uses four colors to reproduce color images: cyan, magenta, yellow, and black. Each of these colors is 
    ///  subtractive from white. 
    ///  -Cyan is white minus red, 
    ///  -magenta is white minus green, and 
    ///  - yellow is white minus blue. 
    ///  
    ///  The fourth ink color, black, is required to get good
    ///  reproduction of blacks and near-blacks.
    /// </summary>
    public struct Cmyk
    {
        /// <summary>
        /// Exact double comparison with no tolerance; this operator and the != below must list the
        /// same four channels to stay consistent.
        /// </summary>
        public static bool operator ==(Cmyk item1, Cmyk item2)
        {
            return item1.C == item2.C && item1.M == item2.M && item1.Y == item2.Y && item1.K == item2.K;
        }
        public static bool operator !=(Cmyk item1, Cmyk item2)
        {
            return (item1.C != item2.C || item1.M != item2.M || item1.Y != item2.Y || item1.K != item2.K);
        }

        double _c;
        public double C
        {
            get => _c;
            set
            {
                if (value > 1)
                    _c = 1;
                else if (value < 0)
                    _c = 0;
                else
                    _c = value;
            }
        }
        double _m;
        public double M
        {
            get => _m;
            set
            {
                if (value > 1)
                    _m = 1;
                else if (value < 0)
                    _m = 0;
                else
                    _m = value;
            }
        }
        double _y;
        public double Y
        {
            get => _y;
            set
            {
                if (value > 1)
                    _y = 1;
                else if (value < 0)
                    _y = 0;
                else
                    _y = value;
            }
        }
        double _k;
        public double K
        {
            get => _k;
            set
            {
                if (value > 1)
                    _k = 1;
                else if (value < 0)
                    _k = 0;
                else
                    _k = value;
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so the setters' clamping does not run and values
        /// outside 0 to 1 are kept as given.
        /// </summary>
        public Cmyk(double c, double m, double y, double k)
        {
            _c = c;
            _m = m;
            _y = y;
            _k = k;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            return this == (Cmyk)obj;
        }
        public override int GetHashCode()
        {
            return (int)Math.Pow(Math.Pow(Math.Pow(C.GetHashCode(), M.GetHashCode()), Y.GetHashCode()), K.GetHashCode());
        }

        public Color ToColor()
        {
            // Example: C = 0.2 and K = 0.5 give 0.8 · 0.5 · 255 = 102. Convert.ToInt32 rounds to
            // the nearest integer, with halves going to even. A channel built outside 0 to 1 can
            // yield a value outside 0 to 255, which makes Color.FromArgb throw ArgumentException.
            var r = Convert.ToInt32(((1.0 - C) * (1.0 - K) * 255));
            var g = Convert.ToInt32(((1.0 - M) * (1.0 - K) * 255));
            var b = Convert.ToInt32(((1.0 - Y) * (1.0 - K) * 255));
            return Color.FromArgb(r, g, b);
        }
        public Rgb ToRgb()
        {
            // Same arithmetic as ToColor, kept in step so that both conversions give identical
            // channel values.
            var r = Convert.ToInt32(((1.0 - C) * (1.0 - K) * 255));
            var g = Convert.ToInt32(((1.0 - M) * (1.0 - K) * 255));
            var b = Convert.ToInt32(((1.0 - Y) * (1.0 - K) * 255));
            return new Rgb(r, g, b);
        }
    }
}
