/*
 * Describes a hanger connector read from a body and draws it with the same placeholder as the
 * foundation connector. The constructor copies name, path, scale, aspect, color and placement from
 * the body. GetMesh forwards the scale, the rotation and translation components and the color to
 * PipingConnectorShapeDefinition.PlaceDummyConnector. SupportsMeshGeneration is the only Supports
 * flag set to true, so the mesh is the only geometric output. Collision uses a
 * HangerConnectorCollider that GetCollider creates anew on each call.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using HelperMath = BellaFen.Helper;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    #region ShapeDefinition

    /// <summary>
    /// Hanger connector
    /// </summary>
    public class HangerConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Set once in the constructor and read-only afterwards, while Rotation and Translation can
        /// still be changed.
        /// </summary>
        public readonly double GlobalScale;

        /// <summary>
        /// GetMesh reads Rotation and Translation afresh on every call, so updating them
        /// repositions the next placeholder mesh without a new definition.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Copies only scale, placement, color and identifying values from the body; no
        /// shape-specific parameters are read because the placeholder does not use them.
        /// </summary>
        public HangerConnectorShapeDefinition(BellaFen.Geometry.Solids.Body body)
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
        /// Each call returns a freshly created HangerConnectorCollider.
        /// </summary>
        public override Collider GetCollider()
        {
            return new HangerConnectorCollider();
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
        public override ShapeType ShapeType => ShapeType.HangerConnector;

        /// <summary>
        /// SupportsMeshGeneration is the only one of these flags that is true; the getters tied to
        /// the false flags throw instead of yielding nothing.
        /// </summary>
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

        /// <summary>
        /// NotSupportedException here and in GetLinearHandles matches SupportsHandles being false.
        /// </summary>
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

        /// <summary>
        /// quality is ignored; the mesh always comes from PlaceDummyConnector with GlobalScale, the
        /// X, Y and Z of Rotation and Translation, and Color.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);
        }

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
