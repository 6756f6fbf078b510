/*
 * Produces no geometry and only writes one ClearTexture command for its aspect. Every Supports
 * flag is false, so callers that check them take no mesh, bounds, centre or points from it.
 */
using BellaFen.Algebra;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Ends the texture that a SetTexture command started; like a colour it has no geometry.
    /// </summary>
    public class ClearTextureShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Rotation and Translation can be stored but are not used by CommandString.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.ClearTexture;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        public ClearTextureShapeDefinition(int aspect)
        {
            Aspect = aspect;
        }

        public override IEnumerable<string> CommandString()
        {
            // Only the aspect and the keyword are written, with no numbers, unlike a SetTexture
            // line.
            yield return CommandString(Aspect, "ClearTexture");
        }
    }
}
