/*
 * Describes a 2D linear handle: a slider along local X between a minimum and a maximum length,
 * with a current length taken from a parameter. GetPath draws it as one polyline in a frame
 * rotated by Rotation.Z and moved by Translation's X and Y. The polyline runs out along the axis
 * and back again, with small tick marks at the minimum, the current length and the maximum. Like
 * the angular handle, it comes from explicit values or from a Body, and its collider holds nothing
 * from the shape.
 */
using System.Collections;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

#nullable enable

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD {
    public class LinearHandle2DShapeDefinition: ShapeDefinition {
        public readonly double GlobalScale;
        public readonly double Length1Maximum;
        public readonly double Length1Minimum;
        public readonly string UsesParameter;

        /// <summary>
        /// Current position along local X, drawn as the middle marker; it is read from the body
        /// parameter's numeric value.
        /// </summary>
        private readonly double _length;


        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.LinearHandle2D;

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


        public LinearHandle2DShapeDefinition(int aspect, double length1Minimum, double length1Maximum, double length, string usesParameter, double rotation, Vector2D translation) {
            Aspect = aspect;
            Length1Maximum = length1Maximum;
            Length1Minimum = length1Minimum;
            UsesParameter = usesParameter;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
            _length = length;
        }


        public LinearHandle2DShapeDefinition(BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Length1Maximum = body.Length1Maximum;
            Length1Minimum = body.Length1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            _length = Helper.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }


        public override IEnumerable<Vector2D> GetPath(int quality) {
            // Uses only the Z rotation and the XY translation, in a 3D matrix rather than the 4D
            // matrix the arc shapes use.
            var matrix = new Matrix3D(Rotation.Z, new Vector2D(Translation.X, Translation.Y));

            // Both ends are clamped to the range -100 to 100, so a maximum of 250 draws to 100.
            // _length is not clamped.
            var lengthMax = Length1Maximum;
            if (lengthMax > 100)
                lengthMax = 100;

            var lengthMin = Length1Minimum;
            if (lengthMin < -100)
                lengthMin = -100;

            // The outbound leg has upward ticks at the minimum and just before the current length,
            // then one going up and down at the maximum. The return leg adds downward ticks just
            // before the current length and at the minimum. The two diagonals at the current
            // length form a small triangle on each side of the axis.
            yield return matrix * new Vector2D(0, 0);
            yield return matrix * new Vector2D(lengthMin, 0);
            yield return matrix * new Vector2D(lengthMin, 0.001);
            yield return matrix * new Vector2D(lengthMin, 0);
            yield return matrix * new Vector2D(_length - 0.001, 0);
            yield return matrix * new Vector2D(_length - 0.001, 0.001);
            yield return matrix * new Vector2D(_length, 0);
            yield return matrix * new Vector2D(lengthMax, 0);
            yield return matrix * new Vector2D(lengthMax, 0.001);
            yield return matrix * new Vector2D(lengthMax, -0.001);
            yield return matrix * new Vector2D(lengthMax, 0);
            yield return matrix * new Vector2D(_length, 0);
            yield return matrix * new Vector2D(_length - 0.001, -0.001);
            yield return matrix * new Vector2D(_length - 0.001, 0);
            yield return matrix * new Vector2D(lengthMin, 0);
            yield return matrix * new Vector2D(lengthMin, -0.001);
            yield return matrix * new Vector2D(lengthMin, 0);
            yield return matrix * new Vector2D(0, 0);
        }
        public override Colliders.Collider GetCollider() { return new LinearHandleCollider(); }
    }
}
