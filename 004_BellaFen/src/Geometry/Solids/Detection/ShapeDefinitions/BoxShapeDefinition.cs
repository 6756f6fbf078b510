/*
 * Describes a box in its own local frame and answers geometric queries about it; the box is placed
 * in the scene by a rotation in radians and a translation. The local box spans x from 0 to
 * Length1, y from -Length3/2 to Length3/2 and z from -Length2/2 to Length2/2, so the origin sits
 * at the centre of one end face, not at the box centre. The private GetCornerPoints computes the
 * eight transformed corners, and the edges, the public corner list and the edge midpoints are all
 * derived from it. GetMesh delegates to the static PlaceBox, and CommandString writes the same
 * nine numbers back out with the rotations converted to degrees.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System.Collections.Generic;
using UnityEngine;
using Collider = BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders.Collider;
using BoxCollider = BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders.BoxCollider;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class BoxShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Extent along local x, measured from the origin face at x = 0.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Full extent along local z, centred on 0.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Full extent along local y, centred on 0. Length2 maps to z and Length3 maps to y
        /// everywhere in this class, so the pairing is crossed.
        /// </summary>
        public readonly double Length3;

        /// <summary>
        /// Euler angles in radians, as the Helper.ToRad calls and the ToDeg conversion in
        /// CommandString show.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Box;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => true;

        public BoxShapeDefinition(int aspect, double length1, double length2, double length3, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Unlike the parameter constructor, this one also carries over visibility, color, name and
        /// path, so a shape built this way passes the body's color on to PlaceBox in GetMesh.
        /// </summary>
        public BoxShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new BoxCollider(this);
        }

        /// <summary>
        /// Throws to match SupportsCircles being false, so callers should check that flag first.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Yields the twelve edges as two-point polygons. In the corner numbering, bit 0 selects
        /// the +z side, bit 1 selects the +y side and bit 2 selects the x = Length1 end. Each pair
        /// here differs in exactly one bit; for example, p0 and p4 differ only in x and form an
        /// edge of length Length1.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            GetCornerPoints(out Vector3D p0, out Vector3D p1, out Vector3D p2, out Vector3D p3, out Vector3D p4, out Vector3D p5, out Vector3D p6, out Vector3D p7);
            yield return new Polygon3D(p0, p1);
            yield return new Polygon3D(p0, p2);
            yield return new Polygon3D(p0, p4);
            yield return new Polygon3D(p1, p3);
            yield return new Polygon3D(p1, p5);
            yield return new Polygon3D(p2, p3);
            yield return new Polygon3D(p2, p6);
            yield return new Polygon3D(p3, p7);
            yield return new Polygon3D(p4, p5);
            yield return new Polygon3D(p4, p6);
            yield return new Polygon3D(p5, p7);
            yield return new Polygon3D(p6, p7);
        }

        /// <summary>
        /// A box offers no angular handles; the iterator just ends, so callers get an empty
        /// sequence rather than an exception.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// Yields one linear handle per dimension. The Length1 handle uses the box's own rotation
        /// and translation. The other two are reoriented by composing the box rotation with a local
        /// 90° turn about y (for Length2) or a -90° turn about z (for Length3) and reading the
        /// angles back. They are placed at the midpoints of the x = 0 face's edges at z =
        /// +Length2/2 and y = +Length3/2 respectively.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            // matrix places points, while rotationMatrix has no translation, so it only composes
            // orientations.
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, Rotation, Translation);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, Length2 / 2)));
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length3, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, Length3 / 2, 0)));
        }

        /// <summary>
        /// Public enumeration of the same eight corners, in the bit order described at GetEdges.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out Vector3D p0, out Vector3D p1, out Vector3D p2, out Vector3D p3, out Vector3D p4, out Vector3D p5, out Vector3D p6, out Vector3D p7);
            yield return p0;
            yield return p1;
            yield return p2;
            yield return p3;
            yield return p4;
            yield return p5;
            yield return p6;
            yield return p7;
        }

        /// <summary>
        /// Computes all eight corners from a single matrix, so GetEdges and GetCornerPoints stay
        /// consistent. The first four corners lie on the x = 0 face and the last four on the x =
        /// Length1 face.
        /// </summary>
        void GetCornerPoints(out Vector3D a, out Vector3D b, out Vector3D c, out Vector3D d, out Vector3D e, out Vector3D f, out Vector3D g, out Vector3D h)
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            a = matrix.Transform(new Vector3D(0, -Length3 / 2, -Length2 / 2));
            b = matrix.Transform(new Vector3D(0, -Length3 / 2, Length2 / 2));
            c = matrix.Transform(new Vector3D(0, Length3 / 2, -Length2 / 2));
            d = matrix.Transform(new Vector3D(0, Length3 / 2, Length2 / 2));
            e = matrix.Transform(new Vector3D(Length1, -Length3 / 2, -Length2 / 2));
            f = matrix.Transform(new Vector3D(Length1, -Length3 / 2, Length2 / 2));
            g = matrix.Transform(new Vector3D(Length1, Length3 / 2, -Length2 / 2));
            h = matrix.Transform(new Vector3D(Length1, Length3 / 2, Length2 / 2));
        }

        /// <summary>
        /// Midpoints follow the order of GetEdges. Example: with Length2 = 2, Length3 = 6 and an
        /// identity placement, p0 = (0, -3, -1) and p1 = (0, -3, 1), so the first midpoint is (0,
        /// -3, 0).
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D p3d in GetEdges())
            {
                yield return (p3d.Vertices[0] + p3d.Vertices[1]) / 2;
            }
        }

        /// <summary>
        /// quality is ignored because a box always has the same twelve triangles, which matches
        /// TriangleCount.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceBox(Length1, Length2, Length3, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// y and z are already centred on 0, so only x needs the Length1/2 offset before
        /// transforming.
        /// </summary>
        public override Vector3D GetCenter()
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            return matrix.Transform(new Vector3D(Length1 / 2, 0, 0));
        }

        /// <summary>
        /// Builds a flat-shaded box mesh in which each of the six faces gets its own four vertices
        /// carrying that face's normal. Corners are therefore duplicated (24 vertices) rather than
        /// shared, so each corner can have a different normal per face. Triangle indices point into
        /// the vertex list, and each face's indices start four higher than the previous face's.
        /// Adding or reordering a VerticesAdd call shifts every later index.
        /// </summary>
        public static PseudoMesh PlaceBox(double l1, double l2, double l3, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            Matrix4D matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));

            PseudoMesh mesh = new PseudoMesh();
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(-1, 0, 0), matrix);
            // The index order inside each triangle is chosen per face; swapping two indices in a
            // triangle reverses its winding and therefore the side it faces.
            mesh.TrianglesAdd(0, 2, 1);
            mesh.TrianglesAdd(2, 0, 3);

            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.TrianglesAdd(4, 5, 6);
            mesh.TrianglesAdd(4, 6, 7);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.TrianglesAdd(8, 9, 10);
            mesh.TrianglesAdd(9, 11, 10);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.TrianglesAdd(12, 14, 13);
            mesh.TrianglesAdd(13, 14, 15);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.TrianglesAdd(16, 18, 17);
            mesh.TrianglesAdd(17, 18, 19);

            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.TrianglesAdd(20, 21, 22);
            mesh.TrianglesAdd(21, 23, 22);

            // Color is optional here; without it, the mesh is returned with no colors set.
            if (color != null)
            {
                mesh.SetColors(color.Value);
            }
            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Parameters go out in the same order PlaceBox takes them, with the three rotation
            // angles converted from radians to degrees.
            yield return CommandString(Aspect, "PlaceBox", Length1, Length2, Length3, Rotation.X.ToDeg(), Rotation.Y.ToDeg(), Rotation.Z.ToDeg(), Translation.X, Translation.Y, Translation.Z);
        }

        /// <summary>
        /// Fixed at 12: two triangles for each of the six faces built in PlaceBox.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 12;
        }
    }
}
