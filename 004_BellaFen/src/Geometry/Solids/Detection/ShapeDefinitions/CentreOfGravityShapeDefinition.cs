/*
 * Wraps a centre-of-gravity body as a marker sphere with no snap data. The constructor copies the
 * body's name, path, scale, aspect, colour and placement, and GetMesh builds the sphere from them.
 * Handle queries throw NotSupportedException, in line with SupportsHandles and every other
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
    public class CentreOfGravityShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        public CentreOfGravityShapeDefinition(BellaFen.Geometry.Solids.Body body)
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
            return new CentreOfGravityCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.CentreOfGravity;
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
            // The radius is a tenth of GlobalScale, so scale 1 gives 0.1. The sphere is always
            // built at quality 4, whatever quality is asked for.
            return SphereShapeDefinition.PlaceSphere(GlobalScale / 10.0, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, 4, Color);
        }
    }
}
