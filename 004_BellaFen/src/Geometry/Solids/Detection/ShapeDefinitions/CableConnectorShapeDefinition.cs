/*
 * Wraps a cable connector body as a shape with no snap data. The constructor copies the body's
 * name, path, scale, aspect, colour and placement, and GetMesh draws the piping connector's dummy
 * mesh at that scale and placement. Handle queries throw NotSupportedException, in line with every
 * Supports flag except mesh generation being false.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class CableConnectorShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        public CableConnectorShapeDefinition(BellaFen.Geometry.Solids.Body body)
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
            return new CableConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.CableConnector;
        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        public override bool SupportsCircles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsMeshGeneration => true;

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // Callers are expected to check SupportsHandles, which is false here, before asking
            // for handles.
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // The quality argument is ignored; the mesh depends only on scale, rotation,
            // translation and colour.
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);
        }
    }
}
