using System.Collections.Generic;

namespace BellaFen.Algebra
{
    /// <summary>
    /// The parts of BellaFen.Helper that files import with using static BellaFen.Algebra.Helper.
    /// </summary>
    public static class Helper
    {
        public static double ToDouble(string s) => BellaFen.Helper.ToDouble(s);

        public static double ToRad(double deg) => BellaFen.Helper.ToRad(deg);

        public static Vector3D GetCoG(IEnumerable<Vector3D> points) => BellaFen.Helper.GetCoG(points);

        public static double SaveAtan2(double y, double x) => BellaFen.Helper.SaveAtan2(y, x);
    }
}
