using System;

namespace BellaFen.Photogrammetry.ColorSpaces
{
    /// <summary>L*a*b* 
    /// http://codeidol.com/csharp/csharp2/Drawing-Images/Colors/Convert-CIE-L-ab-Colors-to-RGB/
    /// 
    ///  The CIE L*a*b* format converts light intensity values (X,Y, and Z) into a coordinate system where:
    ///  L* represents lightness (values from 0 to 100)
    ///  a* represents red/green values (values from -128 to 128)
    ///  b* represents blue/yellow values (values from -128 to 128)
    ///  L* does not have an absolute range allowing for extremely bright light sources. Red/green and blue/yellow have 
    ///  values corresponding to their opponent colors.
    /// </summary>
    public struct CieLab
    {
        /// <summary>
        /// Exact floating-point comparison, so values that differ only by rounding are unequal.
        /// </summary>
        public static bool operator ==(CieLab item1, CieLab item2)
        {
            return item1.L == item2.L && item1.A == item2.A && item1.B == item2.B;
        }
        public static bool operator !=(CieLab item1, CieLab item2)
        {
            return (item1.L != item2.L || item1.A != item2.A || item1.B != item2.B);
        }

        public double L { get; set; }
        public double A { get; set; }
        public double B { get; set; }

        public CieLab(double l, double a, double b)
        {
            L = l;
            A = a;
            B = b;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            return this == (CieLab)obj;
        }
        public override int GetHashCode()
        {
            return (int)Math.Pow(Math.Pow(L.GetHashCode(), A.GetHashCode()), B.GetHashCode());
        }

        /// <summary>
        /// Inverse of CieXyz.ToLab, using the white point 0.9505, 1, 1.089. Example: L = 100 with a
        /// = b = 0 gives that white point, and L = 0 gives black. The CieXyz setters clamp each
        /// result into 0..white.
        /// </summary>
        public CieXyz ToXyz()
        {
            // Above this threshold the cube undoes the cube root; below it the linear segment is
            // used, which meets the cube exactly at t0.
            const double t0 = 6.0 / 29.0;
            var fy = (L + 16.0) / 116.0;
            var fx = fy + A / 500.0;
            var fz = fy - B / 200.0;
            var xyz = new CieXyz();

            if (fx > t0)
            {
                xyz.X = 0.9505 * (fx * fx * fx);
            }
            else
            {
                xyz.X = (fx - 4.0 / 29.0) * 3 * (t0 * t0) * 0.9505;
            }
            if (fy > t0)
            {
                xyz.Y = 1.0000 * (fy * fy * fy);
            }
            else
            {
                xyz.Y = (fy - 4.0 / 29.0) * 3 * (t0 * t0) * 1.000;
            }
            if (fz > t0)
            {
                xyz.Z = 1.0890 * (fz * fz * fz);
            }
            else
            {
                xyz.Z = (fz - 4.0 / 29.0) * 3 * (t0 * t0) * 1.089;
            }

            return xyz;
        }
        public Rgb ToRgb()
        {
            return ToXyz().ToRgb();
        }
    }
}
