using System;
using System.Globalization;
using System.Drawing;

namespace BellaFen.Photogrammetry.ColorSpaces
{
    /// <summary>
    /// http://codeidol.com/csharp/csharp2/Drawing-Images/Colors/Convert-RGB-Colors-to-HSB-Colors/
    /// 
    /// 
    /// RGB colors may also be represented as HSB colors (Hue Saturation Brightness). HSB color represents
    /// a color in a three-dimensional color space, as hue is measured around a circle (from 0 to 360), saturation
    /// from an arc outside of the colorful point of the hue wheel (from 0 to 1), and brightness from a second
    /// center plane (where 0 represents no brightness, and 1 represents pure color).
    /// </summary>
    public struct Hsb
    {
        public static bool operator ==(Hsb item1, Hsb item2)
        {
            return item1.H == item2.H && item1.S == item2.S && item1.B == item2.B;
        }
        public static bool operator !=(Hsb item1, Hsb item2)
        {
            return (item1.H != item2.H || item1.S != item2.S || item1.B != item2.B);
        }

        /// <summary>
        /// The setters clamp H to 0..360 and S and B to 0..1. The constructor writes the fields
        /// directly and skips the clamps.
        /// </summary>
        double _h;
        public double H
        {
            get => _h;
            set
            {
                if (value > 360)
                    _h = 360;
                else if (value < 0)
                    _h = 0;
                else
                    _h = value;
            }
        }
        double _s;
        public double S
        {
            get => _s;
            set
            {
                if (value > 1)
                    _s = 1;
                else if (value < 0)
                    _s = 0;
                else
                    _s = value;
            }
        }
        double _b;
        public double B
        {
            get => _b;
            set
            {
                if (value > 1)
                    _b = 1;
                else if (value < 0)
                    _b = 0;
                else
                    _b = value;
            }
        }

        public Hsb(double h, double s, double b)
        {
            _h = h;
            _s = s;
            _b = b;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            return this == (Hsb)obj;
        }
        public override int GetHashCode() {
            return (int)Math.Pow(Math.Pow(H.GetHashCode(), S.GetHashCode()), B.GetHashCode());
        }

        public Rgb ToRgb()
        {
            double r = 0;
            double g = 0;
            double b = 0;

            // Zero saturation gives grey at brightness B, whatever the hue.
            if (S == 0)
            {
                r = B;
                g = B;
                b = B;
            }
            else
            {
                // Splits the hue into six 60° sectors, and fractionalSector is the position within
                // a sector, from 0 to 1. Example: H = 90 gives sector 1 at 0.5.
                var sectorPos = H / 60.0 % 6;
                var sectorNumber = Convert.ToInt32(Math.Floor(sectorPos));
                var fractionalSector = sectorPos - sectorNumber;

                // p is the lowest channel; q falls from B to p across a sector, and t rises from p
                // to B.
                var p = B * (1.0 - S);
                var q = B * (1.0 - (S * fractionalSector));
                var t = B * (1.0 - (S * (1 - fractionalSector)));

                // H = 360 wraps to sector 0, the same red as H = 0. A constructed H below 0 gives a
                // sector no case handles, so r, g and b stay 0 and the result is black.
                switch (sectorNumber)
                {
                    case 0:
                        r = B;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = B;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = B;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = B;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = B;
                        break;
                    case 5:
                        r = B;
                        g = p;
                        b = q;
                        break;
                }
            }
            // Example: H = 90, S = 1, B = 1 gives r = 0.5, g = 1, b = 0. Red is 127.5 after
            // scaling and rounds to 128, because Convert.ToInt32 sends ties to even.
            return new Rgb(
                Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", r * 255))),
                Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", g * 255))),
                Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", b * 255))));
        }
        /// <summary>
        /// Opaque colour built from ToRgb. Color.FromArgb throws if a channel falls outside 0..255.
        /// </summary>
        public Color ToColor() {
            var rgb = ToRgb();
            return Color.FromArgb(rgb.R, rgb.G, rgb.B);
        }
    }
}
