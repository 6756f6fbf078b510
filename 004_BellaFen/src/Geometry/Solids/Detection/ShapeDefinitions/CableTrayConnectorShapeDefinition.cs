/*
 * Wraps a cable tray connector body as a shape with no snap data. The constructor copies the
 * body's name, path, scale, aspect, colour and placement, and GetMesh draws the piping connector's
 * dummy mesh at that scale and placement. Handle queries throw NotSupportedException, in line with
 * SupportsHandles being false.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class CableTrayConnectorShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        /// <summary>
        /// Rotation and Translation are sealed, so subclasses cannot replace them, and the
        /// constructor's assignments always reach these auto-properties.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public CableTrayConnectorShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new CableTrayConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.CableTrayConnector;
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
            // This is the same dummy connector as the cable connector's, so the two kinds differ
            // only in ShapeType and collider. Quality is ignored.
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);
        }
    }
}
