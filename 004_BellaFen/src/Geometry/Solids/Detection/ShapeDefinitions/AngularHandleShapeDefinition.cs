/*
 * Describes an angle handle, built from a solid body or from explicit values, and draws it as a
 * thin torus arc plus a small sphere. GetMesh feeds the stored angle, scale, rotation and
 * translation to PlaceDummyHandle. That method builds the two parts in local space and merges them
 * into one mesh, placed by a single rotation-translation matrix. Handle queries throw
 * NotSupportedException, matching SupportsHandles being false.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class AngularHandleShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        public readonly double Angle1Maximum;

        public readonly double Angle1Minimum;

        public readonly string UsesParameter;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        private readonly double _angle;

        public AngularHandleShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Angle1Maximum = body.Angle1Maximum;
            Angle1Minimum = body.Angle1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            // The handle's angle is the parameter's numeric value, while UsesParameter keeps only
            // the formula text.
            _angle = Helper.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public AngularHandleShapeDefinition(int aspect, double angle1Minimum, double angle1Maximum, double angle,
            string usesParameter, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            // Explicit handles always use unit scale, so the torus tube is 0.01 and the sphere
            // radius is 0.1.
            GlobalScale = 1;
            Angle1Maximum = angle1Maximum;
            Angle1Minimum = angle1Minimum;
            UsesParameter = usesParameter;
            Rotation = rotation;
            Translation = translation;
            _angle = angle;
        }

        public override Collider GetCollider()
        {
            return new AngularHandleCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.AngularHandle;
        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceDummyHandle(_angle, Angle1Minimum, Angle1Maximum, GlobalScale,
                Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        /// <summary>
        /// Concatenates meshes, shifting each mesh's triangle indices by the vertices already
        /// added: if the first mesh has 100 vertices, the second's index 0 becomes 100. Every
        /// vertex goes through VerticesAdd with the given matrix and colour.
        /// </summary>
        private static PseudoMesh MergedMesh(IEnumerable<PseudoMesh> meshes, Matrix4D m, Color color)
        {
            PseudoMesh export = new PseudoMesh();
            int offset = 0;
            foreach (PseudoMesh mesh in meshes)
            {
                IList<Vector3D> vertices = mesh.GetVertices(false);
                foreach (Vector3D v in vertices)
                {
                    export.VerticesAdd(v, v, color, m);
                }

                foreach (int i in mesh.Triangles)
                {
                    export.Triangles.Add(offset + i);
                }

                offset += vertices.Count;
            }

            return export;
        }

        public static PseudoMesh PlaceDummyHandle(double angle, double angle1Minimum, double angle1Maximum, double scale,
            double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            Matrix4D m = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            // This red colour, not the color argument, is what MergedMesh passes to VerticesAdd
            // for every vertex.
            Color masterColor = new Color(1, 0, 0, 1);
            List<PseudoMesh> meshes = new List<PseudoMesh>();
            // The torus sweeps angle with radius 1 and a 0.01*scale tube at quality 12. The sphere
            // sits at (0, cos angle, sin angle), one unit from the origin in the YZ plane, so
            // angle 0 puts it at (0, 1, 0), the torus's own translation.
            meshes.Add(TorusShapeDefinition.PlaceTorus(angle, 0.01 * scale, 1, 0, -Helper.ToRad(90),
                Helper.ToRad(180), 0, 1, 0, 12, color, false));

            meshes.Add(SphereShapeDefinition.PlaceSphere(0.1 * scale, 0, 0, 0, 0, Math.Cos(angle), Math.Sin(angle), 12,
                color));

            return MergedMesh(meshes, m, masterColor);
        }
    }
}
