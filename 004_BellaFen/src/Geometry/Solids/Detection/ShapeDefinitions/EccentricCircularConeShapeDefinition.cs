/*
 * Models a solid with two ring-shaped ends joined by straight sides, where the second end can be
 * shifted off the first end's axis, and turns its parameters into the geometry a detection shape
 * definition offers. All geometry is built in a local frame with the first end centred at the
 * origin, then placed by a matrix made from Rotation and Translation. Circles, edges, corner
 * points, midpoints and linear handles use only the diameters and lengths, while the static mesh
 * builder also uses the angles and aspect ratios. GetMidPoints reuses GetEdges, and GetMesh and
 * TriangleCount both treat quality as the number of segments per ring.
 */
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using Color32 = UnityEngine.Color32;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Angles and rotation components are kept in radians, since CommandString converts them with
    /// ToDeg, while lengths, diameters and translation are written out unchanged.
    /// </summary>
    public class EccentricCircularConeShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Angle1 and AspectRatio1 shape the first end's ring, and Angle2 and AspectRatio2 shape
        /// the second; of the geometry methods here, only PlaceEccentricCircularCone reads them.
        /// </summary>
        public readonly double Angle1;
        public readonly double Angle2;
        public readonly double Diameter1;
        public readonly double Diameter2;
        public readonly double AspectRatio1;
        public readonly double AspectRatio2;
        /// <summary>
        /// Length1 is the X distance between the end centres. The second centre sits at Y = Length2
        /// - (Diameter1 - Diameter2) / 2 and Z = Length3 - (Diameter1 - Diameter2) / 2. Example:
        /// Diameter1 10, Diameter2 4 and Length2 0 give a centre Y of -3 and a lowest point of -3 -
        /// 2 = -5, the same as the first end's -5, so Length2 and Length3 measure the offset
        /// between the ends' lowest points.
        /// </summary>
        public readonly double Length1;
        public readonly double Length2;
        public readonly double Length3;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.EccentricCircularCone;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        /// <summary>
        /// Matches GetCenter, which throws NotSupportedException.
        /// </summary>
        public override bool SupportsCenter => false;

        /// <summary>
        /// Leaves Visible, Color, Name and Path unset; only the Body constructor below copies them.
        /// </summary>
        public EccentricCircularConeShapeDefinition(int aspect, double angle1, double angle2, double diameter1, double diameter2, double aspectRatio1, double aspectRatio2, double length1, double length2, double length3, Vector3D rotation, Vector3D translation)
        {
            this.Aspect = aspect;

            Angle1 = angle1;
            Angle2 = angle2;
            Diameter1 = diameter1;
            Diameter2 = diameter2;
            AspectRatio1 = aspectRatio1;
            AspectRatio2 = aspectRatio2;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;

            Rotation = rotation;
            Translation = translation;
        }

        public EccentricCircularConeShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            this.Visible = body.Visible;
            this.Color = body.Color;
            this.Name = body.Name;
            this.Path = body.Path;

            Aspect = body.Aspect;
            Angle1 = body.Angle1;
            Angle2 = body.Angle2;
            Diameter1 = body.Diameter1;
            Diameter2 = body.Diameter2;
            AspectRatio1 = body.AspectRatio1;
            AspectRatio2 = body.AspectRatio2;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new EccentricCircularConeCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // Centres go through the full matrix, but normals only through its rotation, so the
            // first end faces local -X and the second faces +X.
            Matrix4D matrix = new(Rotation, Translation);

            // Circles are always round with radius Diameter / 2, whatever the aspect ratios are.
            yield return new Circle3D(matrix.Transform(new Vector3D(0, 0, 0)), matrix.Rotate(new Vector3D(-1, 0, 0)), Diameter1 / 2);
            yield return new Circle3D(matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2, Length3 - (Diameter1 - Diameter2) / 2)), matrix.Rotate(new Vector3D(1, 0, 0)), Diameter2 / 2);
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            Matrix4D matrix = new(Rotation, Translation);

            // v2 to v5 are the -Y, +Y, -Z and +Z points on the first end, and v7 to v10 are the
            // same points on the second end. Joining matching pairs gives four side lines, plus
            // the centre line v1 to v6.
            Vector3D v1 = matrix.Transform(new Vector3D(0, 0, 0));
            Vector3D v2 = matrix.Transform(new Vector3D(0, -Diameter1 / 2, 0));
            Vector3D v3 = matrix.Transform(new Vector3D(0, Diameter1 / 2, 0));
            Vector3D v4 = matrix.Transform(new Vector3D(0, 0, -Diameter1 / 2));
            Vector3D v5 = matrix.Transform(new Vector3D(0, 0, Diameter1 / 2));
            Vector3D v6 = matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2, Length3 - (Diameter1 - Diameter2) / 2));
            Vector3D v7 = matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2 - Diameter2 / 2, Length3 - (Diameter1 - Diameter2) / 2));
            Vector3D v8 = matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2 + Diameter2 / 2, Length3 - (Diameter1 - Diameter2) / 2));
            Vector3D v9 = matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2, Length3 - (Diameter1 - Diameter2) / 2 - Diameter2 / 2));
            Vector3D v10 = matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2, Length3 - (Diameter1 - Diameter2) / 2 + Diameter2 / 2));

            yield return new Polygon3D(new[] { v1, v6 }, DetectionEdgeType.CenterLine);
            yield return new Polygon3D(new[] { v2, v7 });
            yield return new Polygon3D(new[] { v3, v8 });
            yield return new Polygon3D(new[] { v4, v9 });
            yield return new Polygon3D(new[] { v5, v10 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Matrix4D matrix = new(Rotation, Translation);
            // The rotation-only matrix lets each handle's extra 90-degree turn change orientation
            // without adding translation, and Angles() converts the composed matrix back into
            // rotation angles.
            Matrix4D rotationMatrix = new(Rotation, Vector3D.Zero);

            // Each diameter handle sits at the lowest-Y point of its end, turned 90 degrees about
            // local Z.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter1, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, -Diameter1 / 2, 0)));
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2 - Diameter2 / 2, Length3 - (Diameter1 - Diameter2) / 2)));

            // The Length1 handle starts at the shape origin with the shape's own rotation. The
            // Length2 and Length3 handles start at (Length1, 0, 0), turned 90 degrees about Z and
            // -90 degrees about Y respectively.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, Rotation, Translation);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length1, 0, 0)));
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length3, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, -Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length1, 0, 0)));
        }

        /// <summary>
        /// These are the two end centres, the same points that the circles and the centre line use.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Matrix4D matrix = new(Rotation, Translation);

            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Length1, Length2 - (Diameter1 - Diameter2) / 2, Length3 - (Diameter1 - Diameter2) / 2)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // Every edge has exactly two vertices, so this yields five midpoints, the first lying
            // halfway between the end centres.
            foreach (Polygon3D edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // Quality becomes the segment count per ring, and caps are always drawn.
            return PlaceEccentricCircularCone(Angle1, Angle2, Diameter1, Diameter2, AspectRatio1, AspectRatio2, Length1, Length2, Length3, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, true, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Vertex layout: index 0 is the first centre, 1..edges the first ring, edges+1 the second
        /// centre, and edges+2..2*edges+1 the second ring, all with cap normals. From shift =
        /// 2*edges+2, both rings are repeated with side normals, so caps and sides keep separate
        /// normals. For example, edges 8 gives 4*8+2 = 34 vertices.
        /// </summary>
        public static PseudoMesh PlaceEccentricCircularCone(double a1, double a2, double d1, double d2, double ar1, double ar2, double l1, double l2, double l3, double rx, double ry, double rz, double tx, double ty, double tz, int edges, bool showCaps, Color32? color)
        {
            //sanity cos/inf check
            if (d1 < 0.001) d1 = 0.001;
            // This keeps ring points away from the centre, so the radial directions normalized
            // below have nonzero length.
            if (d2 < 0.001) d2 = 0.001;

            Matrix4D matrix = new(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));

            PseudoMesh mesh = new();

            #region  porous mesh

            mesh.VerticesAdd(new Vector3D(0, 0, 0), new Vector3D(-1, 0, 0), matrix);

            for (int i = 0; i <= edges - 1; i++)
            {
                // For θ = 2πi/edges, Y is -cosθ·d1/2, and the sinθ part, scaled by ar1, lies along
                // (sin a1, 0, cos a1). Example: with a1 0, ar1 1 and d1 2, i = 0 gives (0, -1, 0),
                // which is edge point v2, and a quarter turn gives (0, 0, 1).
                Vector3D vertex = new Vector3D(ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Sin(a1), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d1 / 2, ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Cos(a1));
                mesh.VerticesAdd(vertex, new Vector3D(-1, 0, 0), matrix);
            }

            mesh.VerticesAdd(new Vector3D(l1, l2 - (d1 - d2) / 2, l3 - (d1 - d2) / 2), new Vector3D(1, 0, 0), matrix);

            for (int i = 0; i <= edges - 1; i++)
            {
                // This is the same ring formula using d2, ar2 and a2, shifted onto the second
                // centre.
                Vector3D vertex = new Vector3D(l1 + ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Sin(a2), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d2 / 2 + l2 - (d1 - d2) / 2, ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Cos(a2) + l3 - (d1 - d2) / 2);
                mesh.VerticesAdd(vertex, new Vector3D(1, 0, 0), matrix);
            }

            // For each i, v1 is the direction from the first centre to the ring point, and v2 is
            // the side direction towards the matching second-ring point. The normal v4 comes from
            // two normalized products of these, so it depends only on those two directions.
            for (int i = 0; i <= edges - 1; i++)
            {
                Vector3D vertex = new Vector3D(ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Sin(a1), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d1 / 2, ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Cos(a1));
                Vector3D vertex2 = new Vector3D(l1 + ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Sin(a2), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d2 / 2 + l2 - (d1 - d2) / 2, ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Cos(a2) + l3 - (d1 - d2) / 2);

                Vector3D v1 = new Vector3D(vertex.X, vertex.Y, vertex.Z).Normalized;
                Vector3D v2 = new Vector3D(vertex2.X - vertex.X, vertex2.Y - vertex.Y, vertex2.Z - vertex.Z).Normalized;
                Vector3D v3 = (v1 * v2).Normalized;
                Vector3D v4 = (v2 * v3).Normalized;
                mesh.VerticesAdd(vertex, v4, matrix);
            }

            // The second ring repeats the same construction, with v1 measured from the second
            // centre instead of the origin.
            for (int i = 0; i <= edges - 1; i++)
            {
                Vector3D vertex2 = new Vector3D(l1 + ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Sin(a2), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d2 / 2 + l2 - (d1 - d2) / 2, ar2 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d2 / 2 * System.Math.Cos(a2) + l3 - (d1 - d2) / 2);
                Vector3D vertex = new Vector3D(ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Sin(a1), -System.Math.Cos(i * 2 * (System.Math.PI / edges)) * d1 / 2, ar1 * System.Math.Sin(i * 2 * (System.Math.PI / edges)) * d1 / 2 * System.Math.Cos(a1));

                Vector3D v1 = new Vector3D(l1 - vertex2.X, vertex2.Y - (l2 - (d1 - d2) / 2), vertex2.Z - (l3 - (d1 - d2) / 2)).Normalized;
                Vector3D v2 = new Vector3D(vertex2.X - vertex.X, vertex2.Y - vertex.Y, vertex2.Z - vertex.Z).Normalized;
                Vector3D v3 = (v1 * v2).Normalized;
                Vector3D v4 = (v2 * v3).Normalized;
                mesh.VerticesAdd(vertex2, v4, matrix);
            }

            // shift is the index of the first side-normal vertex.
            int shift = edges * 2 + 2;
            if (showCaps)
            {
                // The first cap fans around index 0, and the closing triangle joins ring vertex
                // edges back to 1. The second fan around edges+1 lists its last two indices
                // swapped, which reverses the winding for the end that faces the other way.
                for (int i = 1; i <= edges - 1; i++) mesh.TrianglesAdd(0, i, i + 1, false, true, false);
                mesh.TrianglesAdd(0, edges, 1, false, true, false);
                for (int i = 1; i <= edges - 1; i++) mesh.TrianglesAdd(edges + 1, (edges + 1) + i + 1, (edges + 1) + i, false, true, false);
                mesh.TrianglesAdd(edges + 1, (edges + 1) + 1, edges + edges + 1, false, true, false);
            }

            // Each side quad is split into two triangles; this loop plus the triangle at 230 give
            // edges triangles. The second flag is true when i is a multiple of edges/4: for edges
            // 16 that is i = 0, 4, 8 and 12, and for edges 10 only 0 and 5.
            for (int i = 0; i <= edges - 2; i++) mesh.TrianglesAdd(shift + 1 + i, shift + i, shift + edges + i, false, i % (edges / 4f) < 0.01f, false);

            mesh.TrianglesAdd(shift, edges - 1 + shift, 2 * edges - 1 + shift, false, false, false);

            // These are the second triangles of each quad, with 234 closing the wrap. Together
            // with the caps the total is 2*edges + 2*edges, which is the 4*quality that
            // TriangleCount reports.
            for (int i = 0; i <= edges - 2; i++) mesh.TrianglesAdd(i + 1 + shift, i + edges + shift, i + 1 + edges + shift, false, false, false);

            mesh.TrianglesAdd(2 * edges - 1 + shift, edges + shift, shift, false, false, false);

            // With a null color, SetColors is not called.
            if (color != null) mesh.SetColors((Color32)color);

            #endregion

            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Arguments follow the same order as PlaceEccentricCircularCone's parameters, with
            // angles and rotation converted to degrees.
            yield return ShapeDefinition.CommandString(Aspect, "PlaceEccentricCircularCone", Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Diameter1, Diameter2, AspectRatio1, AspectRatio2, Length1, Length2, Length3, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // This equals the triangles GetMesh builds with caps on, since quality is passed as
            // edges.
            return quality * 4;
        }
    }
}
