/*
 * Recognises cylinders in a triangle mesh and appends cylinder shape definitions to a
 * caller-supplied list, optionally preceded by a green colour definition. One route splits the
 * vertices into two end rings along the mesh's main direction, fits a circle to each ring and
 * takes the length from the direction's magnitude. The other groups triangles by rounded normal,
 * fits a circle to each group's vertices and pairs the two largest circles. Both routes build
 * rotation the same way from the axis direction. Triangles are read as consecutive index triples
 * in mesh.Triangles.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class CylinderDetector : Detector
    {
        /// <summary>
        /// Counts triangles whose normal lies within 0.1 rad of the direction or of its opposite,
        /// and returns true as soon as the third one is found, so fewer than three such triangles
        /// means no caps.
        /// </summary>
        static bool HasCaps(PseudoMesh mesh, Vector3D cylinderDirection)
        {
            // Caps have a number of triangles where the normal is identical to the main direction.
            int capTriangleCounter = 0;

            var vertices = mesh.GetVertices();

            for (int i = 0; i < mesh.Triangles.Count; i += 3)
            {
                var p1 = vertices[mesh.Triangles[i]];
                var p2 = vertices[mesh.Triangles[i + 1]];
                var p3 = vertices[mesh.Triangles[i + 2]];

                // A cross product with the origin as common point should always give us ..
                // the normal of the given triangle.

                var tmp = (p1 - p2) * (p1 - p3);

                tmp.Normalize();

                var angleBeginning = tmp.AngleTo(cylinderDirection);
                // Measures closeness to antiparallel: an angle of 3.1 rad gives |3.1 - π| ≈ 0.04,
                // which passes the 0.1 limit.
                var angleEnding = Math.Abs(tmp.AngleTo(cylinderDirection) - Math.PI);

                // If this triangle seems to be parallel to the main direction,
                // it should be part of a cap.
                if (angleBeginning < 0.1 || angleEnding < 0.1)
                {
                    ++capTriangleCounter;

                    if (capTriangleCounter == 3)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false without touching export when the rings differ in size, miss any vertex,
        /// fail circle fitting or the direction is near zero length. On success the cylinder's
        /// diameter is 2*radius, its length is the direction magnitude and its base is the left
        /// ring's centroid.
        /// </summary>
        public static bool DetectCylinder(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen,bool isPipe)
        {
            var direction = mesh.MainDirection();

            // Make sure that this is a perfectly cylindrical shape.

            // The bounding box _must_ be the same left and right..
            List<int> left = new List<int>();
            List<int> right = new List<int>();

            ExtrudedSolidDetector.IdentifyLeftAndRight(mesh, direction, ref left, ref right);

            var vertices = mesh.GetVertices();

            // Rejects the mesh when the two lists together hold fewer entries than the mesh has
            // vertices, so some vertex lies in neither end ring.
            if (left.Count != right.Count || left.Count + right.Count < vertices.Count)
            {
                return false;
            }
            if (!isPipe)
            {
                // A solid cylinder needs at least seven vertices per ring.
                if (left.Count <= 6 || left.Count != right.Count)
                    return false;
            }

            var leftPoints = left.Select(index => vertices[index]).ToList();
            var rightPoints = right.Select(index => vertices[index]).ToList();

            // Calculate the radius
            var leftCentre = Helper.GetCoG(leftPoints);
            // Radius is the distance to the first left point more than 0.005 from the centroid; if
            // every point is that close, it stays 0.
            double radius = 0;
            foreach(var e in leftPoints)
            {
                if(Math.Abs(e.DistanceTo(leftCentre))>0.005)
                {
                    radius = Math.Abs(e.DistanceTo(leftCentre));
                    break;
                }
            }

            // Try to convert the left and right pseudomeshes in 
            // Circles (single properies)
            // If that is successfull, this is probably a cylinder -
            // It only remains to calculate its lenght...

            var lc = Circle3D.FromPoints(leftPoints, 0.01, true);
            // Both rings are fitted with a tolerance of 0.01.
            var rc = Circle3D.FromPoints(rightPoints, 0.01, true);

            // Check wether both shapes are circles...
            if (lc == null || rc == null)
                return false;

            if (Math.Abs(direction.Magnitude) < 0.001)
                return false;

            // Pitch is -asin of the normalized Z, rounded to 4 decimals, and yaw is atan2(Y, X).
            // For example, direction (1,1,0) gives pitch 0 and yaw ≈ 0.785.
            var tRotation = new Vector3D(0, Math.Round(-Math.Asin(direction.Normalized.Z), 4), Helper.SaveAtan2(direction.Y, direction.X));

            // Adding the colour first places it ahead of the cylinder in export.
            if (makeGreen)
                export.Add(new ColorShapeDefinition(1, Green));

            export.Add(HasCaps(mesh, direction) ?
            new CylinderShapeDefinition(1, 2 * radius, direction.Magnitude, tRotation, leftCentre) :
            CylinderShapeDefinition.CreateNoCapCylinder(1, 2 * radius, direction.Magnitude, tRotation, leftCentre));

            return true;
        }


       /// <summary>
       /// Circles come from normal groups; nulls and zero radii are dropped, and the rest are
       /// sorted by descending radius. The two largest circles become the ends, and withCap is left
       /// at false, so this always yields a no-cap cylinder.
       /// </summary>
       public static bool DetectCylinderFromCaps(PseudoMesh mesh,ref List<ShapeDefinition> export,bool makeGreen)
        {
            var circles = GetCirclesFromMesh(mesh).Where(c => c != null&& c.Radius>0d).OrderByDescending(d => d.Radius).ToList();

            if (circles.Count < 2)
                return false;
            var c1 = circles[0];
            var c2 = circles[1];

            var cylinder = CreateCylinderFromCaps(c1, c2);

            if (cylinder == null)
            {
                return false;
            }
            else
            {
                if (makeGreen)
                    export.Add(new ColorShapeDefinition(1, Green));

                export.Add(cylinder);
                return true;
            }
           
        }

        /// <summary>
        /// Radii must agree within 0.02, and normals must be parallel or antiparallel within 0.03
        /// rad. For example, an angle of 3.12 passes because |3.12 - π| ≈ 0.02. Diameter and base
        /// come from circle1, and length is the distance between the centres.
        /// </summary>
        public static ShapeDefinition CreateCylinderFromCaps(Circle3D circle1,Circle3D circle2,bool withCap=false)
        {
            if (Math.Abs(circle1.Radius - circle2.Radius) > 0.02)
                return null;
            var diffAngle = circle1.Normal.AngleTo(circle2.Normal);
            if(Math.Abs(Math.Abs(diffAngle)-Math.PI)>0.03&&Math.Abs(diffAngle)>0.03)
            {
                return null;
            }
            var dir = circle2.Translation - circle1.Translation;


            if (Math.Abs(dir.Magnitude) < 0.001)
                return null;

            var tRotation = new Vector3D(0, Math.Round(-Math.Asin(dir.Normalized.Z), 4), Helper.SaveAtan2(dir.Y, dir.X));

            return withCap ?
            new CylinderShapeDefinition(1, 2 * circle1.Radius, dir.Magnitude, tRotation, circle1.Translation) :
            CylinderShapeDefinition.CreateNoCapCylinder(1, 2 * circle1.Radius, dir.Magnitude, tRotation, circle1.Translation);
        }

        /// <summary>
        /// Each component is rounded to 3 decimals, so (0.0004, 1, 0) gives the key "0 1 0" and
        /// nearly equal vectors share a key.
        /// </summary>
        public static string GetVectorKey(Vector3D v)=> $"{Math.Round(v.X,3)} " +
                $"{Math.Round(v.Y,3)} " +
                $"{Math.Round(v.Z,3)}";

        // counterclockwise check
        public static Vector3D CalculateSurfaceNormal(Vector3D a, Vector3D b, Vector3D c)
        {
            // The result is the cross product (b-a)×(c-a) normalized, so reversing the winding
            // flips it.
            var sideA = b - a;
            var sideB = c - a;
            var normalizedSurfaceNormal = (sideA * sideB).Normalized;
            return normalizedSurfaceNormal;
        }

        public static List<Circle3D> GetCirclesFromMesh(PseudoMesh mesh)
        {

            List<Circle3D> result = new List<Circle3D>();
            var vertices = mesh.GetVertices();
            // Keys are triangle ordinals, so g.Key*3+j later recovers that triangle's vertex
            // indices.
            Dictionary<int, Vector3D> surfaceNormalDict = new Dictionary<int, Vector3D>();
            for (int i = 0; i < mesh.Triangles.Count; i += 3)
            {
                var p1 = vertices[mesh.Triangles[i]];
                var p2 = vertices[mesh.Triangles[i + 1]];
                var p3 = vertices[mesh.Triangles[i + 2]];
                surfaceNormalDict.Add(surfaceNormalDict.Count, CalculateSurfaceNormal(p1, p2, p3));

            }
            // Keeps normals shared by more than 10 triangles and falls back to more than 5 when
            // fewer than two groups qualify.
            var distinctNormals = surfaceNormalDict.GroupBy(n => GetVectorKey(n.Value)).Where(g => g.Count() > 10).ToList();
            if (distinctNormals.Count<2)
            {
                distinctNormals = surfaceNormalDict.GroupBy(n => GetVectorKey(n.Value)).Where(g => g.Count() > 5).ToList();
            }
            if (distinctNormals.Count>1)
            {
                // With exactly two groups, first is true throughout. Otherwise it becomes true at
                // the first group whose spread is under 0.05 and stays true for later groups.
                bool first = distinctNormals.Count == 2;
                for (int i=0;i<distinctNormals.Count;i++)
                {
                    // Vertices shared by neighbouring triangles are collapsed by rounded key.
                    Dictionary<string, Vector3D> uniquePoints = new Dictionary<string, Vector3D>();
                    distinctNormals[i].ToList().ForEach(g =>
                    {
                        for(int j=0;j<3;j++)
                        {
                            var key = GetVectorKey(vertices[mesh.Triangles[g.Key*3+j]]);
                            if(!uniquePoints.ContainsKey(key))
                            uniquePoints.Add(key,vertices[mesh.Triangles[g.Key*3+j]]);
                        }
                    });
                    var points = uniquePoints.Values.ToList();
                    var p0 = points[0];
                    // The largest distance from the first point serves as the group's extent.
                    var diameter = points.Max(p => p.DistanceTo(p0));
                    if(!first)
                    {
                        first = diameter < 0.05;
                    }
                    // Fitting starts at tolerance 0.02; a zero radius triggers retries at 0.01 and
                    // then 0.0025.
                    var circle = Circle3D.FromPoints(points, 0.02,!first);
                    
                    if (circle!=null)
                    {
                        if(circle.Radius==0)
                        {
                            circle = Circle3D.FromPoints(points, 0.01,!first);
                            if (circle.Radius == 0)
                            {
                                circle = Circle3D.FromPoints(points, 0.0025,!first);
                            }
                        }
                    }
                    else
                    {
                        // If the first fit fails, the tolerance becomes 10% of the extent, for
                        // example 0.2 for an extent of 2.
                        circle = Circle3D.FromPoints(points, diameter*0.1,!first);
                    }


                    if (circle != null)
                        result.Add(circle);
                }
            }
            return result;

        }
    }
}
