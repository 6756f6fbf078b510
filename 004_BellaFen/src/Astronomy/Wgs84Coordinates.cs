using System;
using BellaFen.Algebra;

namespace BellaFen.Astronomy
{
    /// <summary>
    /// Represents wgs 84 coordinates objects.
    /// </summary>
    public struct Wgs84Coordinates
    {
        /// <summary>
        /// Semi-major and semi-minor axes in metres.
        /// </summary>
        private const double _a = 6378137;
        private const double _b = 6356752.314245;

        /// <summary>
        /// Flattening, about 1/298.257.
        /// </summary>
        private const double _f = (_a - _b) / _a;
        // square of first eccentricity
        private const double _eSq = 2 * _f - _f * _f;
        // square of second eccentricity
        private const double _eps = _eSq / (1 - _eSq);

        /// <summary>
        /// Longitude in radian.
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Latitude in radian.
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Height in meter.
        /// </summary>
        public double Height;

        private double SinLatitude => Math.Sin(Latitude);
        private double CosLatitude => Math.Cos(Latitude);

        private double CosLongitude => Math.Cos(Longitude);
        private double SinLongitude => Math.Sin(Longitude);

        /// <summary>
        /// Prime vertical radius of curvature. It equals _a (6378137) at the equator and is about
        /// 6399594 at the poles. Like the sine and cosine properties, it is recomputed on every
        /// read, so field changes take effect.
        /// </summary>
        private double N => _a / Math.Sqrt(1 - _eSq * SinLatitude * SinLatitude);

        /// <summary>
        /// Converts to earth centered earth fixed vector.
        /// </summary>
        public Vector3D ToEcEf()
        {
            // A zero ENU offset maps back to this point's own ECEF position, height included.
            return EnuToEcEf(Vector3D.Zero);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Wgs84Coordinates"/> struct.
        /// </summary>
        /// <param name="ecEf">Earth centered earth fixed vector.</param>
        /// <remarks>https://arxiv.org/ftp/arxiv/papers/1401/1401.1405.pdf .</remarks>
        public Wgs84Coordinates(Vector3D ecEf)
        {
            // p is the distance from the Z axis. Latitude comes from one closed-form step, with no
            // iteration.
            var p = Math.Sqrt(ecEf.X * ecEf.X + ecEf.Y * ecEf.Y);
            var theta = Math.Atan2(ecEf.Z * _a, p * _b);
            var sinTheta = Math.Sin(theta);
            var cosTheta = Math.Cos(theta);
            Latitude = Math.Atan2(ecEf.Z + _eps * _b * (sinTheta * sinTheta * sinTheta), p - _eSq * _a * (cosTheta * cosTheta * cosTheta));
            // The value lies in (-π, π], with east positive.
            Longitude = Math.Atan2(ecEf.Y, ecEf.X);
            // Rounded to 6 decimals, which is a micrometre.
            Height = Math.Round(p * Math.Cos(Latitude) + ecEf.Z * Math.Sin(Latitude) - _a * Math.Sqrt(1 - _eSq * Math.Sin(Latitude) * Math.Sin(Latitude)), 6);
        }

        /// <summary>
        /// Earth centered earth fixed to east-north-up transformation.
        /// </summary>
        /// <returns>East-north-up vector.</returns>
        public Vector3D EcEfToEnu(Vector3D ecEf)
        {
            // Takes the vector from this point's ECEF position to ecEf and rotates it into local
            // east, north and up. Each axis is rounded to 9 decimals.
            var deltaX = ecEf.X - (Height + N) * CosLatitude * CosLongitude;
            var deltaY = ecEf.Y - (Height + N) * CosLatitude * SinLongitude;
            var deltaZ = ecEf.Z - (Height + (1 - _eSq) * N) * SinLatitude;

            return new(Math.Round(-SinLongitude * deltaX + CosLongitude * deltaY, 9),
                       Math.Round(-CosLongitude * SinLatitude * deltaX - SinLatitude * SinLongitude * deltaY + CosLatitude * deltaZ, 9),
                       Math.Round(CosLatitude * CosLongitude * deltaX + CosLatitude * SinLongitude * deltaY + SinLatitude * deltaZ, 9));
        }

        /// <summary>
        /// East-north-up to earth centered earth fixed transformation.
        /// </summary>
        /// <returns>Earth centered earth fixed vector.</returns>
        public Vector3D EnuToEcEf(Vector3D enu)
        {
            // Applies the transposed rotation of EcEfToEnu and adds this point's ECEF position, so
            // the two are inverses up to that rounding.
            return new(-SinLongitude * enu.X - CosLongitude * SinLatitude * enu.Y + CosLatitude * CosLongitude * enu.Z + (Height + N) * CosLatitude * CosLongitude,
                       CosLongitude * enu.X - SinLatitude * SinLongitude * enu.Y + CosLatitude * SinLongitude * enu.Z + (Height + N) * CosLatitude * SinLongitude,
                       CosLatitude * enu.Y + SinLatitude * enu.Z + (Height + (1 - _eSq) * N) * SinLatitude);
        }

        /// <summary>
        /// Geodetic to east-north-up transformation.
        /// </summary>
        /// <returns>East-north-up vector.</returns>
        public Vector3D GeodeticToEnu(Wgs84Coordinates wgs84)
        {
            // Gives the position of wgs84 as seen from this point.
            return EcEfToEnu(wgs84.ToEcEf());
        }
    }
}
