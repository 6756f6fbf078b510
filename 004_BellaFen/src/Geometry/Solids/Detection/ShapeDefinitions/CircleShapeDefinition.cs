/*
 * Describes a circle made from a Body for shape detection. The constructor copies the body's name,
 * path, aspect, color, first diameter, rotation and translation once, and the supported queries
 * are answered from the diameter, rotation and translation. GetCircles yields one circle of half
 * the diameter. GetMidPoints and GetCenter both give the translation, and GetMesh passes the same
 * values to the eccentric circular cone placer. Rotation and translation stay writable, so later
 * queries follow any change, while Diameter stays fixed.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
    public class CircleShapeDefinition : ShapeDefinition {
        /// <summary>
        /// The circle's diameter.
        /// </summary>
        public readonly double Diameter;

        /// <summary>
        /// Read on each call to GetCircles and GetMesh rather than cached, so setting it changes
        /// the results of later calls.
        /// </summary>
        public override Vector3D Rotation {
            get;
            set;
        }

        /// <summary>
        /// Acts as the circle's center: GetCircles places the circle here, and GetMidPoints and
        /// GetCenter return it as is.
        /// </summary>
        public override Vector3D Translation {
            get;
            set;
        }

        public CircleShapeDefinition (BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;

            Aspect = body.Aspect;
            Color = body.Color;

            // Only the body's Diameter1 is read; because Diameter is readonly, it keeps this value
            // for the object's lifetime.
            Diameter = body.Diameter1;

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// Returns a new CircleCollider on each call; none of this definition's fields are passed
        /// to it.
        /// </summary>
        public override Collider GetCollider () {
            return new CircleCollider();
        }

        public override Dimension Dimension {
            get {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType {
            get {
                return ShapeType.Circle;
            }
        }

        public override bool SupportsCircles {
            get {
                return true;
            }
        }

        public override bool SupportsEdges {
            get {
                return false;
            }
        }

        public override bool SupportsHandles {
            get {
                return false;
            }
        }

        public override bool SupportsCornerPoints {
            get {
                return false;
            }
        }

        public override bool SupportsMidPoints {
            get {
                return true;
            }
        }

        public override bool SupportsMeshGeneration {
            get {
                return true;
            }
        }

        public override bool SupportsBounds {
            get {
                return false;
            }
        }

        public override bool SupportsCenter {
            get {
                return true;
            }
        }

        public override IEnumerable<string> CommandString () {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The radius is Diameter / 2: a diameter of 10 yields a single Circle3D of radius 5,
        /// oriented by Rotation and placed at Translation.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles () {
            yield return new Circle3D(Diameter / 2, Rotation, Translation);
        }

        public override IEnumerable<Polygon3D> GetEdges () {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws NotSupportedException, in line with SupportsHandles being false; the linear
        /// handle method below does the same.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles () {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles () {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints () {
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints () {
            yield return Translation;
        }

        /// <summary>
        /// Diameter is passed twice so both of those parameters share one value, and rotation and
        /// translation are split into their X, Y and Z parts. Quality and Color are forwarded
        /// unchanged.
        /// </summary>
        public override PseudoMesh GetMesh (int quality) {
            return EccentricCircularConeShapeDefinition.PlaceEccentricCircularCone(
                0, 0,
                Diameter, Diameter,
                1, 1,
                0,
                0, 0,
                Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z,
                quality,
                true,
                Color
            );
        }

        public override IEnumerable<Vector2D> GetPath (int quality) {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter () {
            return Translation;
        }

        public override int TriangleCount (int quality) {
            throw new NotImplementedException();
        }
    }
}
