/*
 * Carries only a color for an aspect and has no geometry. Every Supports flag is false, each
 * geometric query throws, and the collider it returns is a ColorCollider built without a reference
 * to this shape. Its only output is a SetDiffuseColor command from CommandString, and it reports
 * zero triangles.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System.Collections.Generic;
using UnityEngine;
using Collider = BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders.Collider;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ColorShapeDefinition : ShapeDefinition
    {
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Color;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Sets only Aspect and Color; Rotation and Translation are not assigned here.
        /// </summary>
        public ColorShapeDefinition(int aspect, Color color)
        {
            Aspect = aspect;
            Color = color;
        }

        public override Collider GetCollider()
        {
            return new ColorCollider();
        }

        /// <summary>
        /// Every geometric query throws, so callers must test the matching Supports flag before
        /// calling.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new System.NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Yields nothing when no color is set. Otherwise it yields exactly one command with the
        /// red, green, blue and alpha channels of the Unity Color, which are floats rather than
        /// 0–255 bytes.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            if (Color == null)
            {
                yield break;
            }
            Color color = Color.Value;
            yield return CommandString(Aspect, "SetDiffuseColor", color.r, color.g, color.b, color.a);
        }

        /// <summary>
        /// No mesh is produced, so the count is zero for every quality.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 0;
        }
    }
}
