/*
 * Describes an operator grip and draws it as a fixed marker made of a torus and two cones, all
 * sized by GlobalScale. The constructor copies name, path, scale, aspect, color and placement from
 * a body. GetMesh hands the scale, the rotation and translation components and the color to the
 * static PlaceDummyOperator, which merges the three parts into one mesh transformed by Rotation
 * and Translation. Only mesh generation is supported, and the handle getters throw
 * NotSupportedException.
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
    /// Operator grip
    /// </summary>
    public class OperatorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Set once from the body; every non-zero length and offset in PlaceDummyOperator is a
        /// multiple of it.
        /// </summary>
        public readonly double GlobalScale;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Reads only identifying values, scale, aspect, color and placement from the body; the
        /// marker has no other parameters.
        /// </summary>
        public OperatorShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        #endregion

        #region GetCollider

        /// <summary>
        /// Creates a fresh OperatorCollider on each call.
        /// </summary>
        public override Collider GetCollider()
        {
            return new OperatorCollider();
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
        public override ShapeType ShapeType => ShapeType.Operator;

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
        /// quality is ignored; the parts always use 24 segments.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceDummyOperator(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);
        }

        
        public static PseudoMesh PlaceDummyOperator(double scale, double rx, double ry, double rz,
            double tx, double ty, double tz, Color32? color)
        {
            // One transform shared by all three parts and applied to each vertex as it is copied
            // in.
            var matrix4D =
                new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));

            var mesh = new PseudoMesh();

            // Given to every vertex as it is added; when color is non-null, the finished mesh is
            // then passed to SetColors with that color.
            var red = new Color(1, 0, 0, 1);

            // Radii and offsets are multiples of scale, so scale 2 gives sizes 0.2, 1.0 and 0.6
            // and offsets 2 and -1. The parts receive color, but only their vertices and triangles
            // are copied below.
            var torusType = TorusShapeDefinition.PlaceTorus(2 * Math.PI, 0.1 * scale, 0.5 * scale, 0, Helper.ToRad(90),
                0, scale, -0.5 * scale, 0, 24, color, false);

            var coneB = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale, 1 * scale, 0, 0, 0,
                0, 0, 0, 24, true, color);
            var coneH = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale, 0.3 * scale, 0, 0, 0,
                scale, 0.5 * scale, 0, 24, true, color);

            var vertices1 = torusType.GetVertices(false);
            var vertices2 = coneB.GetVertices(false);
            var vertices3 = coneH.GetVertices(false);

            // Each vertex's own position is passed as its normal, here and in the two loops that
            // follow.
            foreach (var itVertex in vertices1)
            {
                mesh.VerticesAdd(itVertex, itVertex, red, matrix4D);
            }

            foreach (var itVertex in vertices2)
            {
                mesh.VerticesAdd(itVertex, itVertex, red, matrix4D);
            }

            foreach (var itVertex in vertices3)
            {
                mesh.VerticesAdd(itVertex, itVertex, red, matrix4D);
            }

            // Triangles are re-indexed by the vertex counts of the parts before them: the torus is
            // unchanged, coneB is shifted by vertices1.Count, and coneH by vertices1.Count +
            // vertices2.Count. For example, 100 and 50 vertices put coneH's index 0 at 150. This
            // relies on the vertex loops above using the same torus, coneB, coneH order.
            foreach (var itTriangle in torusType.Triangles)
            {
                mesh.Triangles.Add(itTriangle);
            }

            foreach (var itTriangle in coneB.Triangles)
            {
                mesh.Triangles.Add(vertices1.Count + itTriangle);
            }

            foreach (var itTriangle in coneH.Triangles)
            {
                mesh.Triangles.Add(vertices1.Count + vertices2.Count + itTriangle);
            }

            
            // The cast unwraps the nullable, and the null check keeps it from throwing when no
            // color was given.
            if (color != null) mesh.SetColors((Color32)color);
            return mesh;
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
