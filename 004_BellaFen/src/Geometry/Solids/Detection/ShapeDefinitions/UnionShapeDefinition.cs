using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Group of shapes placed together, the 3D counterpart of Union2DShapeDefinition; it can only
    /// write its placement commands.
    /// </summary>
    public class UnionShapeDefinition : ShapeDefinition
    {
        public IEnumerable<ShapeDefinition> Shapes { get; }
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Union;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Rotation in radians. The sequence is kept as given, so a lazy one is parsed when it is
        /// enumerated.
        /// </summary>
        public UnionShapeDefinition(int aspect, IEnumerable<ShapeDefinition> shapes, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Shapes = shapes;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// A PlaceUnion line, each child's commands, then EndUnion, as PrimitivesReader reads them.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceUnion", Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y),
                Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
            foreach (var shape in Shapes)
                foreach (var line in shape.CommandString())
                    yield return line;
            yield return CommandString(Aspect, "EndUnion");
        }
    }
}
