/*
 * Describes a linear grip handle and draws it as a marker mesh. It can be built from a body, in
 * which case the formula text of UsesParameter is kept and its numeric value becomes the current
 * length, or it can be built from explicit values. GetMesh passes the length, the minimum and
 * maximum, the scale and the placement to the static PlaceDummyHandle. That method builds four
 * part meshes: two 0.001-thick cylinders tied to the minimum and maximum, a slender cylinder for
 * the length, and a cone. It then joins them through MergedMesh in the Rotation and Translation
 * frame.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using HelperMath = BellaFen.Helper;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    #region ShapeDefinition

    /// <summary>
    /// Linear grip handle
    /// </summary>
    public class LinearHandleShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        /// <summary>
        /// The upper bound handed to PlaceDummyHandle, which caps it at 100 for drawing only; the
        /// field keeps the body's value.
        /// </summary>
        public readonly double Length1Maximum;

        public readonly double Length1Minimum;

        public readonly string UsesParameter;

        /// <summary>
        /// The current handle length, used for the slender cylinder and to place the cone.
        /// </summary>
        private readonly double _length;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public LinearHandleShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Length1Maximum = body.Length1Maximum;
            Length1Minimum = body.Length1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            // Both the formula text and its evaluated number come from UsesParameter; only the
            // number affects the mesh.
            _length = HelperMath.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// Builds a handle from explicit values, with no body. Name, Path and Color keep their
        /// defaults here, and GlobalScale is set to 1.0.
        /// </summary>
        public LinearHandleShapeDefinition(int aspect, double length1Minimum, double length1Maximum, double length,
            string usesParameter, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            GlobalScale = 1.0;
            Length1Maximum = length1Maximum;
            Length1Minimum = length1Minimum;
            UsesParameter = usesParameter;
            Rotation = rotation;
            Translation = translation;
            _length = length;
        }
        

        #endregion

        #region GetCollider

        /// <summary>
        /// Returns a new LinearHandleCollider on every call.
        /// </summary>
        public override Collider GetCollider()
        {
            return new LinearHandleCollider();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the dimension.
        /// </summary>
        public override Dimension Dimension => Dimension.ThreeD;

        /// <summary>
        /// Gets the type of the shape.
        /// </summary>
        public override ShapeType ShapeType => ShapeType.LinearHandle;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        #endregion

        #region IEnumerable

        /// <summary>
        /// Gets the command string.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the circles.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the edges.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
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
        /// Gets the corner points.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the mid points.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        #region Mesh

       /// <summary>
       /// quality is not used by the handle mesh.
       /// </summary>
       public override PseudoMesh GetMesh(int quality)
        {
            return PlaceDummyHandle(_length, Length1Minimum, Length1Maximum, GlobalScale,
                Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        /// <summary>
        /// Concatenates the part meshes into one. Every vertex is transformed by m, with its own
        /// position passed as its normal, and each triangle index is shifted by the number of
        /// vertices already added. For example, parts with 10 and 8 vertices move the second part's
        /// index 0 to 10. The parts' colors are not copied; when color has a value it is appended
        /// once per merged vertex.
        /// </summary>
        private static PseudoMesh MergedMesh(IEnumerable<PseudoMesh> meshes, Matrix4D m, Color? color)
        {
            var mesh = new PseudoMesh();
            var quantity = 0;

            foreach (var itMesh in meshes)
            {
                var vertices = itMesh.GetVertices(false);
                foreach (var itVertex in vertices)
                {
                    mesh.VerticesAdd(itVertex, itVertex, m);
                }

                foreach (var itTriangle in itMesh.Triangles)
                {
                    mesh.Triangles.Add(quantity + itTriangle);
                }

                quantity += vertices.Count;
            }

            if (color.HasValue)
            {
                var max = mesh.GetVertices(false).Count;
                for (var i = 0; i < max; i++)
                {
                    mesh.AddColor(color.Value);
                }
            }

            return mesh;
        }
        public static PseudoMesh PlaceDummyHandle(double length, double length1Minimum, double length1Maximum,
            double scale, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            var matrix4D =
                new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));

            var red = new Color(1, 0, 0, 1);


            // Caps only the drawn maximum, and since the parameter is a local copy, Length1Maximum
            // itself is unchanged; values of 100 or less pass through, and the minimum is never
            // capped.
            if (length1Maximum > 100)
            {
                length1Maximum = 100;
            }

            var meshes = new List<PseudoMesh>();

            // Only the radii are multiplied by scale; the positions length1Minimum, length1Maximum
            // and length are used unscaled.
            meshes.Add(CylinderShapeDefinition.PlaceCylinder(0.1 * scale, 0.001, 0, 0, 0, length1Minimum, 0, 0,
                12, true, color));

            meshes.Add(CylinderShapeDefinition.PlaceCylinder(0.01 * scale, length, 0, 0, 0, 0, 0, 0, 12, true, color));

            meshes.Add(CylinderShapeDefinition.PlaceCylinder(0.1 * scale, 0.001, 0, 0, 0, length1Maximum, 0, 0,
                12, true, color));

            // The cone is placed at length - 0.1·scale with a size of 0.1·scale; for example,
            // scale 1 and length 2 place it at 1.9.
            meshes.Add(ConeShapeDefinition.PlaceCone(0.1 * scale, 0, 0.1 * scale, 0, 0, 0, -0.1 * scale + length, 0, 0, 12, true, color));

            // MergedMesh receives red rather than color, so every vertex of the result is red;
            // color reaches only the part meshes, whose colors are dropped in the merge.
            return MergedMesh(meshes, matrix4D, red);
        }

        #endregion
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }
        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
