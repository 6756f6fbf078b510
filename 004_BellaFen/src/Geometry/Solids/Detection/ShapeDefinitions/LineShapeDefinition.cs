/*
 * Describes a polyline solid as a list of local vertices placed by Rotation and Translation.
 * World-space edges, corner points and midpoints come from passing each vertex through a Matrix4D
 * built from those two values. Consecutive vertices form the segments: GetEdges pairs neighbours,
 * and GetMidPoints averages those pairs. GetMesh flattens the vertices into x,y,z triples for
 * PlaceLine, which builds a thin triangular prism for each segment. CommandString writes the same
 * data as rotation degrees, translation and flattened coordinates, while the circle and handle
 * getters throw.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class LineShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Holds local coordinates. Every getter applies Rotation and Translation itself, so
        /// changing either property moves all derived geometry on the next call.
        /// </summary>
        public readonly List<Vector3D> Vertices;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Line;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        /// <summary>
        /// Stores the caller's list reference rather than a copy, so later changes to that list
        /// change this shape's edges and mesh.
        /// </summary>
        public LineShapeDefinition(int aspect, List<Vector3D> vertices, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Vertices = vertices;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Reads body.Vertices as a flat x,y,z sequence. The count is divided by 3 with integer
        /// division, so one or two values past the last full triple are dropped: for example, 7
        /// values give 2 vertices.
        /// </summary>
        public LineShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            Color = body.Color;
            Aspect = body.Aspect;
            Vertices = new List<Vector3D>();
            for (int index = 0; index < body.Vertices.Count / 3; index++)
            {
                Vertices.Add(new Vector3D(Helper.ToDouble(body.Vertices[index * 3].NumericValue),
                    Helper.ToDouble(body.Vertices[index * 3 + 1].NumericValue),
                    Helper.ToDouble(body.Vertices[index * 3 + 2].NumericValue)));
            }

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new LineCollider();
        }

        /// <summary>
        /// This is not an iterator, so the exception is thrown as soon as the method is called,
        /// matching SupportsCircles being false.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields one two-point world-space segment per neighbouring pair, so n vertices give n-1
        /// edges and fewer than two give none. For example, three vertices yield (v0,v1) and
        /// (v1,v2), and the final loop pass finds no successor and yields nothing.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            if (Vertices.Count > 1)
            {
                Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation,Translation);
                for (int index = 0; index < Vertices.Count; index++)
                {
                    Vector3D vector1 = Vertices[index];
                    if (index + 1 < Vertices.Count)
                    {
                        Vector3D vector2 = Vertices[index + 1];
                        Vector3D start = matrix.Transform(new Vector3D(vector1.X, vector1.Y, vector1.Z));
                        Vector3D end = matrix.Transform(new Vector3D(vector2.X, vector2.Y, vector2.Z));
                        yield return new Polygon3D(new[] {start, end});
                    }
                }
            }
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses the same matrix as GetEdges, so the corners coincide with the edge endpoints.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(Rotation, Translation);
            foreach (Vector3D vertex in Vertices)
            {
                yield return new Vector3D(matrix.Transform(new Vector3D(vertex.X, vertex.Y, vertex.Z)));
            }
        }

        /// <summary>
        /// Averages the already transformed edge endpoints, so the midpoints are in world space. A
        /// line with fewer than two vertices yields none.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
        }

        /// <summary>
        /// Vertices stay in local coordinates, and Rotation and Translation go to PlaceLine as
        /// separate numbers because PlaceLine applies the placement itself. With zero vertices the
        /// array is empty and PlaceLine adds no geometry.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            double[] vertices = new double[Vertices.Count * 3];
            if (Vertices.Count > 0)
            {
                for (int index = 0; index <= Vertices.Count-1; index++)
                {
                    vertices[index * 3 + 0] = Vertices[index].X;
                    vertices[index * 3 + 1] = Vertices[index].Y;
                    vertices[index * 3 + 2] = Vertices[index].Z;
                }
            }
            return PlaceLine(Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, vertices, Color);
        }

        /// <summary>
        /// Builds vertices.Length / 3 - 1 segments from consecutive triples, so a single point
        /// gives a loop bound of 0 and no points give -1, and neither produces a segment. Each
        /// segment is a three-sided prism laid along its local X axis and mapped into place by
        /// rotationMatrix times a per-segment frame.
        /// </summary>
        public static PseudoMesh PlaceLine(double rx, double ry, double rz, double tx, double ty, double tz, double[] vertices, Color32? color)
        {
            Algebra.Matrix4D rotationMatrix = new Algebra.Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh mesh = new PseudoMesh();
            for (int index = 0; index < vertices.Length / 3 - 1; index++)
            {
                // These are fixed for every segment and give edges*4+2 = 14 vertices per segment.
                double diameter = 0.01d;
                int edges = 3;

                Vector3D start = new Vector3D(vertices[3 * index], vertices[3 * index + 1], vertices[3 * index + 2]);
                // local starts as the vector from start to the next point, and its magnitude
                // becomes the prism length before it is normalised.
                Vector3D local = new Vector3D(vertices[3 * index + 3], vertices[3 * index + 4], vertices[3 * index + 5]) - start;
                double length = local.Magnitude;
                local.Normalize();
                // The frame's angles come from the unit direction: the Z angle is atan2(y, x), the
                // Y angle is -asin(z), there is no X angle, and the translation is the segment
                // start. For a direction of (0,1,0) this gives angles (0, 0, π/2).
                Algebra.Matrix4D localMatrix = rotationMatrix * new Algebra.Matrix4D(new Vector3D(0d, -Math.Asin(local.Normalized.Z), Math.Atan2(local.Y, local.X)), start);

                // Start cap: a centre at the local origin plus three rim points, all with normal
                // -X.
                mesh.VerticesAdd(new Vector3D(0d, 0d, 0d), new Vector3D(-1d, 0d, 0d), localMatrix);
                for (int index2 = 0; index2 <= edges - 1; index2++)
                {
                    // Rim point k sits at angle k·2π/3 on a circle of radius diameter/2 in the YZ
                    // plane; for k = 0 this is (0, -0.005, 0).
                    Vector3D point = new Vector3D(0d, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d),
                        Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d));
                    mesh.VerticesAdd(point, new Vector3D(-1d, 0d, 0d), localMatrix);
                }
                // End cap at x = length with normal +X. Its rim repeats the start ring shifted
                // along X by length.
                mesh.VerticesAdd(new Vector3D(length, 0 - (diameter - diameter) / 2d, 0 - (diameter - diameter) / 2d), new Vector3D(1d, 0d, 0d), localMatrix);
                for (int index2 = 0; index2 <= edges - 1; index2++)
                {
                    Vector3D point = new Vector3D(length, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d, Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d);
                    mesh.VerticesAdd(point, new Vector3D(1, 0, 0), localMatrix);
                }

                // Adds fresh copies of the start ring points that carry the side normal n3 instead
                // of the cap's -X normal. n1 is the normalised radial offset of the rim point, u
                // is the unit axis direction, and n3 comes from them through two Vector3D
                // products.
                for (int index2 = 0; index2 <= edges - 1; index2++)
                {
                    Vector3D pStart = new Vector3D(0d, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d), Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d));
                    Vector3D pEnd = new Vector3D(length, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d, Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d);
                    Vector3D n1 = new Vector3D(pStart.X, pStart.Y, pStart.Z).Normalized;
                    Vector3D u = new Vector3D(pEnd.X - pStart.X, pEnd.Y - pStart.Y, pEnd.Z - pStart.Z).Normalized;
                    Vector3D n2 = (n1 * u).Normalized;
                    Vector3D n3 = (u * n2).Normalized;
                    mesh.VerticesAdd(pStart, n3, localMatrix);
                }
                
                // Does the same for the end ring. Here n1 subtracts the axis point (length, 0, 0),
                // giving the same radial direction, and u is again +X because pStart is the
                // far-end point.
                for (int index2 = 0; index2 <= edges - 1; index2++)
                {
                    Vector3D pStart = new Vector3D(length, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d, Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d) + 0 - (diameter - diameter) / 2d);
                    Vector3D pEnd = new Vector3D(0d, -Math.Cos((index2 * 2 * (Math.PI / edges))) * (diameter / 2d), Math.Sin((index2 * 2 * (Math.PI / edges))) * (diameter / 2d));
                    Vector3D n1 = new Vector3D(length - pStart.X, pStart.Y - (0 - (diameter - diameter) / 2d), pStart.Z - (0 - (diameter - diameter) / 2d)).Normalized;
                    Vector3D u = new Vector3D(pStart.X - pEnd.X, pStart.Y - pEnd.Y, pStart.Z - pEnd.Z).Normalized;
                    Vector3D n2 = (n1 * u).Normalized;
                    Vector3D n3 = (u * n2).Normalized;
                    mesh.VerticesAdd(pStart, n3, localMatrix);
                }


                // Skips earlier segments' vertices, then the two cap centres and six cap rim vertices,
                // so triangles index only the side vertices; offset is 8 for three edges in the first segment.
                int offset = index * (edges * 4 + 2) + edges * 2 + 2;
                // Side triangles index the start-ring copies at offset to offset+edges-1 and the
                // end-ring copies at offset+edges to offset+2*edges-1. In the first segment this
                // loop adds (9,8,11) and (10,9,12).
                for (int index2 = 0; index2 <= edges - 2; index2++)
                {
                    mesh.TrianglesAdd(offset + 1 + index2, offset + index2, offset + edges + index2);
                }
                // Closes the wrap from the last ring point back to the first, which is (8,10,13)
                // in the first segment.
                mesh.TrianglesAdd(offset, edges - 1 + offset, 2 * edges - 1 + offset);
                // Adds the second triangle of each side quad, (9,11,12) and (10,12,13) in the
                // first segment, and the next line adds (13,11,8), for six side triangles per
                // segment.
                for (int index2 = 0; index2 <= edges - 2; index2++)
                {
                    mesh.TrianglesAdd(index2 + 1 + offset, index2 + edges + offset, index2 + 1 + edges + offset);
                }
                mesh.TrianglesAdd(2 * edges - 1 + offset, edges + offset, offset);
            }
            // Colour is applied once, after every segment has been added; a null colour skips
            // SetColors.
            if (color.HasValue)
            {
                mesh.SetColors(color.Value);
            }
            return mesh;
        }

        /// <summary>
        /// Layout is three rotation angles in degrees, three translation values, then each vertex's
        /// local x, y and z. Two vertices give 6 + 6 = 12 values.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            double[] values = new double[6 + Vertices.Count * 3];
            values[0] = Helper.ToDeg(Rotation.X);
            values[1] = Helper.ToDeg(Rotation.Y);
            values[2] = Helper.ToDeg(Rotation.Z);
            values[3] = Translation.X;
            values[4] = Translation.Y;
            values[5] = Translation.Z;
            if (Vertices.Count > 0)
            {
                for (int index = 0; index <= Vertices.Count - 1; index++)
                {
                    values[6 + index * 3]= Vertices[index].X;
                    values[7 + index * 3]= Vertices[index].Y;
                    values[8 + index * 3]= Vertices[index].Z;
                }
            }
            yield return CommandString(Aspect, "PlaceLine", values);
        }

        /// <summary>
        /// Counts two per vertex regardless of quality, so 4 vertices give 8.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return Vertices.Count * 2;
        }
    }
}
