/*
 * Models a circle in 3D space by centre, rotation and radius, and fits one to a set of points. The
 * normal-based constructor and FromPoints derive the rotation alike: X stays 0, Y is minus the
 * arcsine of the normal's Z, and Z is the normal's heading in the XY plane. FromPoints centres the
 * circle on the points' centroid and accepts it only when their distances from that centre agree
 * within deviation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BellaFen.Algebra
{
    public class Circle3D
    {
        public readonly Vector3D Translation;
        public readonly Vector3D Rotation;
        public readonly double Radius;

        /// <summary>
        /// Computed on each read by transforming the unit X axis with a matrix built from Rotation;
        /// data-contract serialization skips it.
        /// </summary>
        [IgnoreDataMember]
        public Vector3D Normal => new Matrix4D(Rotation).Transform(new Vector3D(1, 0, 0));
        
        /// <summary>
        /// Returns the distance from this centre to the line through c's centre along c's normal,
        /// found by projecting onto that line. With normal (0,0,2), c at the origin and this centre
        /// at (3,4,5): t = 10/4 = 2.5, the foot point is (0,0,5) and the distance is 5.
        /// </summary>
        public double GetPerpendicularDistance(Circle3D c)
        {
            Vector3D sn = c.Normal;
            Vector3D so = c.Translation;
            Vector3D sp = Translation;
            double tValue = (sn.X * (sp.X - so.X) + sn.Y * (sp.Y - so.Y) + sn.Z * (sp.Z - so.Z)) /
                            (Math.Pow(sn.X, 2) + Math.Pow(sn.Y, 2) + Math.Pow(sn.Z, 2));

            Vector3D perpPoint = so + new Vector3D(sn.X * tValue, sn.Y * tValue, sn.Z * tValue);  
            return sp.DistanceTo(perpPoint);
        }

        public double[] CenterToDouble()
        {
            return new[] { Translation.X, Translation.Y, Translation.Z };
        }
        
        public Circle3D(double radius, Vector3D rotation, Vector3D translation)
        {
            Radius = radius;

            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Y is rounded to 4 decimals; for normal (0,0,1) the heading stays 0 and Y becomes
        /// -1.5708.
        /// </summary>
        public Circle3D(Vector3D translation, Vector3D normal, double radius)
        {
            Radius = radius;

            double angle2 = 0;

            if (!normal.Y.Equals(0) || !normal.X.Equals(0))
            {
                angle2 = Math.Atan2(normal.Y, normal.X);
            }

            var rotation = new Vector3D(0, Math.Round(-Math.Asin(normal.Normalized.Z), 4), angle2);

            Rotation = rotation;
            Translation = translation;
        }
        
        /// <summary>
        /// Scores similarity from 1 downward and clamps the result at 0. Example: distance 0.1 with
        /// factor 2, parallel normals, and radii 2 (this) and 4 with factor 1 give 1 − (0.2 + 0 +
        /// 0.5) = 0.3.
        /// </summary>
        public double Equals(Circle3D otherCircle3D, double distanceFactor, double angularDistanceFactor, double radiusRatioFactor)
        {
            double distance = otherCircle3D.Translation.DistanceTo(Translation);

            double angularDistance = otherCircle3D.Normal.AngleTo(Normal);

            // Opposite normals describe the same plane, so 150° counts as 30°.
            if (angularDistance > Helper.ToRad(90))
            {
                angularDistance = Helper.ToRad(180) - angularDistance;
            }

            // Distance of Radius / other.Radius from 1, so equal radii add 0.
            double radiusRatio = Math.Abs(1 - 1 / (otherCircle3D.Radius / Radius));


            double d = 1 - (distance * distanceFactor + angularDistance * angularDistanceFactor +
                           radiusRatio * radiusRatioFactor);


            return d < 0 ? 0 : d;
        }
        
        public static Circle3D FromPoints(IList<Vector3D> points, double deviation, bool checkOnPlane = true)
        {
            Vector3D v1 = new Vector3D(); //first vector pointing at a cog point
            
            if (checkOnPlane)
            {
                if (!Plane.AreOnPlane(points, 0.01, ref v1))
                {                    
                    return null;
                }
            }
            
            Vector3D cog = Helper.GetCoG(points);            

            List<double> angles = new List<double>();

            bool first = true;

            List<Vector3D> filteredPoints = new List<Vector3D>();

            // Drops points within deviation of the centroid or of an earlier kept point, so among
            // near duplicates the first one stays.
            foreach (Vector3D v in points)
            {
                bool toClose = Math.Abs(cog.DistanceTo(v)) < deviation;

                if (!toClose)
                {
                    foreach (Vector3D f in filteredPoints)
                    {
                        if (Math.Abs(f.DistanceTo(v)) < deviation)
                        {
                            toClose = true;
                            break;
                        }
                    }
                }                

                if (!toClose)
                {
                    filteredPoints.Add(v);
                }
            }

            Vector3D v3 = new Vector3D(); //vector parallel to v1 pointing a to opposite cog (to determine rotational direction)
            bool v1Found = false;

            double uD2 = filteredPoints.Count / Helper.ToRad(360);

            foreach (Vector3D v in filteredPoints)
            {
                // This block must run before the first-point block, so v3 is built on the second
                // kept point from the first and second radial vectors; v3 later supplies the
                // normal.
                if (v1Found)
                {
                    Vector3D vector = v - cog;
                    v3 = v1 * vector;
                    v1Found = false;
                }

                if (first)
                {
                    v1 = v - cog;
                    first = false;
                    v1Found = true;
                }

                Vector3D vV = v - cog;

                double alpha = v1.AngleTo(vV);
                Vector3D bV = v1 * vV;

                double angleValue = v3.AngleTo(bV) < 1 ? Math.Round(alpha  * uD2) : Math.Round((2 * Math.PI - alpha) * uD2);

                if (!angles.Contains(angleValue))
                {
                    angles.Add(angleValue);
                }
            }

            double saveDistance = double.MaxValue;
            double maxDistance = double.MinValue;

            // Uses all input points rather than the filtered ones, skipping those within deviation
            // of the centroid.
            foreach (Vector3D v in points)
            {
                double currentDistance = v.DistanceTo(cog);

                if (currentDistance > deviation)
                {
                    saveDistance = Math.Min(saveDistance, currentDistance);
                    maxDistance = Math.Max(maxDistance, currentDistance);
                }
            }

            // With deviation 0.1, distances 4.95 and 5.02 pass and give radius 4.985. If no point
            // lies beyond deviation, both bounds keep their start values and the radius works out
            // to 0.
            if (saveDistance < maxDistance - deviation)
            {
                return null;
            }
                        
            var normal = v3.Normalized;

            var rotation = new Vector3D(0, Math.Round(-Math.Asin(normal.Normalized.Z), 4), Helper.SaveAtan2(normal.Y, normal.X));

            return new Circle3D((saveDistance + maxDistance) / 2, rotation, cog);
        }
    }
}
