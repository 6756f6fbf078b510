/*
 * Describes a datum point made from a Body for shape detection, copying its name, path, global
 * scale, aspect, color, rotation and translation. Mesh generation is the only supported query.
 * GetMesh builds a capped cone through ConeShapeDefinition.PlaceCone, with its three size
 * arguments taken from GlobalScale and its placement from the current rotation and translation.
 * The quality argument is not used, so the cone has the same 12 edges at every quality.
 * GetCollider returns a new DatumPointCollider per call.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions {
    public class DatumPointShapeDefinition : ShapeDefinition {
        /// <summary>
        /// This is the datum point's global axis scale.
        /// </summary>
        public readonly double GlobalScale;

        public override Vector3D Rotation {
            get;
            set;
        }

        /// <summary>
        /// Writable after construction; GetMesh reads its X, Y and Z on each call.
        /// </summary>
        public override Vector3D Translation {
            get;
            set;
        }

        public DatumPointShapeDefinition (BellaFen.Geometry.Solids.Body body) {
            Name = body.Name;
            Path = body.Path;

            // Readonly and set only here; all three size arguments of the cone mesh are derived
            // from it.
            GlobalScale = body.GlobalScale;

            Aspect = body.Aspect;
            Color = body.Color;

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// A new collider is created on each call, and no fields of this definition are passed to
        /// it.
        /// </summary>
        public override Collider GetCollider () {
            return new DatumPointCollider();
        }

        public override Dimension Dimension {
            get {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType {
            get {
                return ShapeType.DatumPoint;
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

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles () {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException, consistent with SupportsHandles returning false.
        /// </summary>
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
            // The cone placer receives half of GlobalScale, then 0, then GlobalScale: a scale of 8
            // gives 4, 0 and 8. edges is fixed at 12 and showCaps is always true, independent of
            // quality.
            return ConeShapeDefinition.PlaceCone(
                GlobalScale / 2d, 0, GlobalScale,
                Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z,
                edges: 12,
                showCaps: true,
                color: Color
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
