/*
 * Turns a mesh into a flat cylinder when Circle3D.FromPoints fits a circle to its vertices within
 * 0.005. The mesh needs more than eight vertices. An optional green colour definition is exported
 * first, then a cylinder whose first size is twice the fitted radius, whose second is 0.0001, and
 * which takes the circle's rotation and translation.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class CircleDetector : Detector
    {
        public static bool DetectCircle(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            IList<Vector3D> points = mesh.GetVertices();
            Circle3D circle = Circle3D.FromPoints(points, 0.005, true);
            // The null circle and the vertex count are both checked here, so a fit on eight or
            // fewer points is rejected even when it succeeds.
            if (points.Count <= 8 || circle == null)
                return false;
            if (makeGreen)
                export.Add(new ColorShapeDefinition(1, Detector.Green));
            if (points.Count > 8)
                export.Add(new CylinderShapeDefinition(1, circle.Radius * 2, 0.0001, circle.Rotation, circle.Translation));
            return true;
        }
    }
}
