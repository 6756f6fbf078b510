using System;
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Sets the texture for the shapes that follow it; like a colour it has no geometry. The
    /// plane-aligned projections carry axis angles (radians) and tiling.
    /// </summary>
    public class TextureShapeDefinition : ShapeDefinition
    {
        public enum TextureProjectionType
        {
            Uv,
            PlaneAligned,
            PlaneAlignedLocal
        }

        public readonly string TexturePath;
        public readonly TextureProjectionType ProjectionType;
        public readonly Vector3D Axis;
        public readonly Vector3D Tiling;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Texture;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        public TextureShapeDefinition(int aspect, string path, TextureProjectionType projectionType, Vector3D axis, Vector3D tiling)
        {
            Aspect = aspect;
            TexturePath = path;
            ProjectionType = projectionType;
            Axis = axis;
            Tiling = tiling;
        }

        /// <summary>
        /// The projection type by name, ignoring case; an unknown name throws.
        /// </summary>
        public static TextureProjectionType ParseProjectionType(string s)
        {
            return (TextureProjectionType)Enum.Parse(typeof(TextureProjectionType), s, true);
        }

        /// <summary>
        /// The layout PrimitivesReader reads: the path, then for the plane-aligned projections the
        /// type, the axis in degrees and the tiling.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            if (ProjectionType == TextureProjectionType.Uv)
                yield return CommandString(Aspect, "SetTexture " + TexturePath);
            else
                yield return CommandString(Aspect, "SetTexture " + TexturePath + " " + ProjectionType,
                    Helper.ToDeg(Axis.X), Helper.ToDeg(Axis.Y), Helper.ToDeg(Axis.Z), Tiling.X, Tiling.Y, Tiling.Z);
        }
    }
}
