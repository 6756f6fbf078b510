/*
 * Recognises a cone whose first vertex is the apex and whose other vertices lie on one plane
 * around a base circle. DetectCone rejects meshes that are entirely planar and then calls
 * IsOnCone, which returns the apex, base centre and diameter through ref parameters. From these
 * DetectCone builds the orientation and height, enforces the diameter limit, and appends the cone
 * (optionally after a green colour) to the export list.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class ConeDetector : Detector
    {
        /// <summary>
        /// Returns true only when the base points spread evenly enough around their centroid. It
        /// fills topPoint, centerPoint and diameter as it goes, so callers must ignore them on
        /// false.
        /// </summary>
        private static bool IsOnCone(IList<Vector3D> points, double deviation, ref Vector3D topPoint, ref Vector3D centerPoint, ref double diameter)
        {
            // Need at least 15 points to make a cone
            if (points.Count < 15)
                return false;
            var planepoints = new List<Vector3D>();
            topPoint = points[0];
            // Collect the base points
            for (int i = 1; i < points.Count; i++)
                planepoints.Add(points[i]);
            // Ensure all points are on a plane
            Vector3D normal = Vector3D.Zero;
            if (!Plane.AreOnPlane(planepoints, deviation, ref normal))
                return false;
            // The base centre is the centroid of the base points, not a fitted circle centre.
            centerPoint = Helper.GetCoG(planepoints);
            // Ensure the distance between the centerPoint and topPoint is at least 0.005
            if (centerPoint.DistanceTo(topPoint) < 0.005)
                return false;
            var angles = new List<double>();
            var firstPass = true;
            var fistVector = Vector3D.Zero;
            var circumferencePoints = new List<Vector3D>();
            // Drops points lying on the centre (a fan-triangulated base has one) and points within
            // deviation of an already kept point, leaving one copy of each rim vertex.
            foreach (Vector3D vertex in planepoints)
            {
                bool shouldContinue = Math.Abs(centerPoint.DistanceTo(vertex)) < deviation;
                if (shouldContinue == false && circumferencePoints.Any(vn => Math.Abs(vn.DistanceTo(vertex)) < deviation))
                    shouldContinue = true;
                if (shouldContinue == false)
                    circumferencePoints.Add(vertex);
            }
            var firstParse = Vector3D.Zero;
            var firstN = false;
            // Scales radians so that a full turn spans as many whole steps as there are rim
            // points. With 16 rim points the factor is about 2.546, so a point 90° from the first
            // gets round(1.571 × 2.546) = 4.
            var counvert = circumferencePoints.Count / (Math.PI * 2);
            foreach (Vector3D vertex in circumferencePoints)
            {
                if (firstN)
                {
                    var temp = vertex - centerPoint;
                    firstParse = fistVector * temp;
                    firstN = false;
                }
                // The first rim point fixes the reference direction and the diameter. The second
                // point then sets firstParse, which decides whether an angle counts as angF or 2π
                // − angF.
                if (firstPass)
                {
                    fistVector = vertex - centerPoint;
                    diameter = 2 * fistVector.Magnitude;
                    firstPass = false;
                    firstN = true;
                }
                var tempF = vertex - centerPoint;
                var angF = fistVector.AngleTo(tempF);
                var angN = fistVector ^ tempF;
                var angle = firstParse.AngleTo(angN) < 1 ? Math.Round(angF * counvert) : Math.Round((Math.PI * 2 - angF) * counvert);
                if (!angles.Contains(angle))
                    angles.Add(angle);
            }
            // The points must fall into almost all distinct steps, allowing at most one collision.
            // For 16 rim points, more than 14 distinct rounded angles are needed.
            return angles.Count > circumferencePoints.Count - 2;
        }

        public static bool DetectCone(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            Vector3D p1 = Vector3D.Zero;
            Vector3D p2 = Vector3D.Zero;
            Vector3D normal = Vector3D.Zero;
            double diameter = 0;
            IList<Vector3D> points = mesh.GetVertices();
            // Ensure the points are not on a plane
            if (Plane.AreOnPlane(points, 0.005f, ref normal))
                return false;
            // Attempt to match points to a cone
            if (!IsOnCone(points, 0.005f, ref p1, ref p2, ref diameter))
                return false;
            var difference = p1 - p2;
            // Rotation about Y is the negated arcsine of the axis direction's Z, rounded to 4
            // places, and rotation about Z is Helper.SaveAtan2 of its Y and X. This turns the
            // base-to-apex axis into angles with no X roll.
            var rot = new Vector3D(0.0, Math.Round(-Math.Asin(difference.Normalized.Z), 4), Helper.SaveAtan2(difference.Y, difference.X));
            if (!(diameter < 0.5)) // Less than half a meter in diameter
                return false;
            if (makeGreen)
                export.Add(new ColorShapeDefinition(1, Detector.Green));
            // The height is the apex-to-centre distance, and the cone is anchored at the base
            // centre p2.
            export.Add(new ConeShapeDefinition(1, diameter, 0.001f, p1.DistanceTo(p2), rot, p2));
            return true;
        }
    }
}
