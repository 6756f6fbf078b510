/*
 * Describes a 2D piping connector, taken only from a Body. It is drawn as a stem of the body's
 * Length1 along negative local X, plus a crossbar at the origin whose total height is one fifth of
 * that length. GetPath applies Rotation.Z and the XY translation through a 3D matrix and ignores
 * quality.
 */
using System.Collections;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class PipingConnector2DShapeDefinition: ShapeDefinition {
        public readonly double GlobalScale;
        /// <summary>
        /// Set from the body's Length1; it scales both the stem and the crossbar.
        /// </summary>
        private readonly double Length;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.PipingConnector2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;


        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }


        public PipingConnector2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;
            Length = body.Length1;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<Vector2D> GetPath(int quality) {
            var matrix = new Matrix3D(Rotation.Z, new Vector2D(Translation.X, Translation.Y));

            // For example, Length 10 draws from the origin to (-10, 0), back to the origin, up to
            // (0, 1) and down to (0, -1), all before the transform.
            yield return matrix * new Vector2D(0, 0);
            yield return matrix * new Vector2D(-Length, 0);
            yield return matrix * new Vector2D(0, 0);
            yield return matrix * new Vector2D(0, Length / 10);
            yield return matrix * new Vector2D(0, -Length / 10);
        }
    }
}
