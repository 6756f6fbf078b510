/*
 * Describes an elbow piping connector made from a Body for shape detection, copying its name,
 * path, global scale, aspect, color, rotation and translation. Only mesh generation is supported.
 * GetMesh passes GlobalScale, the rotation and translation components and Color to the piping
 * connector's dummy connector placer, with the same arguments the conduit connector uses. Quality
 * is ignored. Rotation and Translation are sealed, so classes deriving from this one keep these
 * auto-properties unchanged.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
    public class ElbowPipingConnectorShapeDefinition : ShapeDefinition {
        /// <summary>
        /// This is the mesh connector's global axis scale.
        /// </summary>
        public readonly double GlobalScale;

        /// <summary>
        /// Sealed: derived classes inherit this auto-property and cannot override it again. GetMesh
        /// reads its current X, Y and Z on each call.
        /// </summary>
        public sealed override Vector3D Rotation {
            get;
            set;
        }

        public sealed override Vector3D Translation {
            get;
            set;
        }

        public ElbowPipingConnectorShapeDefinition (BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;

            // GlobalScale is readonly and set only here; it is the only size value passed to the
            // connector placer.
            GlobalScale = body.GlobalScale;

            Aspect = body.Aspect;
            Color = body.Color;

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// Returns a new ElbowPipingConnectorCollider per call; no fields of this definition are
        /// passed to it.
        /// </summary>
        public override Collider GetCollider () {
            return new ElbowPipingConnectorCollider();
        }

        public override Dimension Dimension {
            get {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType {
            get {
                return ShapeType.ElbowPipingConnector;
            }
        }

        /// <summary>
        /// Every feature flag of this shape returns false except SupportsMeshGeneration.
        /// </summary>
        public override bool SupportsCircles {
            get {
                return false;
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
                return false;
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
                return false;
            }
        }

        public override IEnumerable<string> CommandString () {
            throw new NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles () {
            throw new NotImplementedException();
        }

        public override IEnumerable<Polygon3D> GetEdges () {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws NotSupportedException, consistent with SupportsHandles returning false.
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
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh (int quality) {
            // Identical in arguments to the conduit connector's GetMesh, so the two kinds differ
            // only in ShapeType and collider. The quality argument plays no part in the result.
            return PipingConnectorShapeDefinition.PlaceDummyConnector(
                GlobalScale,
                Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z,
                Color
            );
        }

        public override IEnumerable<Vector2D> GetPath (int quality) {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter () {
            throw new NotImplementedException();
        }

        public override int TriangleCount (int quality) {
            throw new NotImplementedException();
        }
    }
}
