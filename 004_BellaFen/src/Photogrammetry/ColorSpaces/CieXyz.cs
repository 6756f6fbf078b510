using System;
using System.Globalization;

namespace BellaFen.Photogrammetry.ColorSpaces
{
    /// <summary>XYZ
    /// http://codeidol.com/csharp/csharp2/Drawing-Images/Colors/Convert-CIE-XYZ-Colors-to-RGB/
    /// 
    /// 
    /// The CIE XYZ system
    /// describes a color as having three values: X, Y, and Z. X represents mixing a red stimulus, Y represents mixing
    /// a green stimulus, and Z represents mixing a blue stimulus. This color space represents the colors perceived by a
    /// person with normal vision. From this color space, we can then map image colors to specific devices that produce
    /// color, such as display monitors or printers.
    /// To convert from XYZ to RGB, we use inverse values of the matrix we just used for the RGB-to-XYZ conversion:
    /// 
    /// 
    /// The inverse values are defined by a range of values that depend on the value of gamma. In standard RGB color
    /// space, gamma lies between -2.2 and 1.6, and so the values are defined as follows:
    /// </summary>
    public struct CieXyz
    {
        public static bool operator ==(CieXyz item1, CieXyz item2)
        {
            return item1.X == item2.X && item1.Y == item2.Y && item1.Z == item2.Z;
        }
        public static bool operator !=(CieXyz item1, CieXyz item2)
        {
            return (item1.X != item2.X || item1.Y != item2.Y || item1.Z != item2.Z);
        }

        double _x;
        /// <summary>
        /// The setters clamp X to 0..0.9505, Y to 0..1 and Z to 0..1.089. The constructor writes
        /// the fields directly and skips these clamps.
        /// </summary>
        public double X
        {
            get => _x;
            set
            {
                if (value > 0.9505)
                    _x = 0.9505;
                else if (value < 0)
                    _x = 0;
                else
                    _x = value;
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
        double _z;
        public double Z
        {
            get => _z;
            set
            {
                if (value > 1.089)
                    _z = 1.089;
                else if (value < 0)
                    _z = 0;
                else
                    _z = value;
            }
        }

        public CieXyz(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            return this == (CieXyz)obj;
        }
        public override int GetHashCode()
        {
            return (int)Math.Pow(Math.Pow(X.GetHashCode(), Y.GetHashCode()), Z.GetHashCode());
        }

        static double Fxyz(double t)
        {
            // Cube root above 0.008856 and linear below it; the two parts meet at about that
            // threshold. Example: Fxyz(1) = 1, so Y = 1 gives L = 100.
            return ((t > 0.008856) ? Math.Pow(t, (1.0 / 3.0)) : (7.787 * t + 16.0 / 116.0));
        }
        public CieLab ToLab()
        {
            return new CieLab
            {
                L = 116.0 * Fxyz(Y / 1.0) - 16,
                A = 500.0 * (Fxyz(X / 0.9505) - Fxyz(Y / 1.0)),
                B = 200.0 * (Fxyz(Y / 1.0) - Fxyz(Z / 1.089))
            };
        }
        public Rgb ToRgb()
        {
            double r, g, b;

            var tmp = new double[3];
            // Linear RGB from XYZ. Colours outside the RGB gamut give components below 0 or above
            // 1.
            tmp[0] = X * 3.241 - Y * 1.5374 - Z * 0.4986;
            tmp[1] = -X * 0.9692 + Y * 1.876 + Z * 0.0415;
            tmp[2] = X * 0.0556 - Y * 0.204 + Z * 1.057;

            for (var i = 0; i <= 2; i++)
            {
                // Gamma-encodes each channel; negative values take the linear branch and stay
                // negative. Example: 0.5 becomes about 0.735, which is about 187.5 after scaling
                // and 188 after rounding.
                if (tmp[i] <= 0.0031308)
                {
                    tmp[i] = 12.92 * tmp[i];
                }
                else
                {
                    tmp[i] = 1.055 * Math.Pow(tmp[i], (1.0 / 2.4)) - 0.055;
                }
            }
            r = tmp[0];
            g = tmp[1];
            b = tmp[2];

            // Each value is formatted to two decimals, read back, then rounded by Convert.ToInt32,
            // which sends .5 ties to the even integer.
            return new Rgb(
                (Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", r * 255)))),
                (Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", g * 255)))),
                (Convert.ToInt32(Helper.ToDouble(string.Format(CultureInfo.InvariantCulture, "{0:0.00}", b * 255)))));
        }
    }
}
