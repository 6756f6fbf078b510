/*
 * Holds a list of circles in 3D and exposes them for detection. GetCircles returns the list
 * itself, GetMidPoints yields each circle's translation, and GetBounds encloses all circles by
 * meshing each one through PlaceCylinder. Edges, handles, corner points and meshes are not
 * supported. CommandString packs each circle into six numbers for one PlaceDetectionCircles
 * command. Bounds support is tied to the list being non-empty, and GetBounds throws when it is
 * empty.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System.Collections.Generic;
using UnityEngine;
using Collider = BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders.Collider;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class DetectionCirclesShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// The list passed to the constructor is stored as is, not copied, so later changes the
        /// caller makes to it change this shape's circles, bounds and command output.
        /// </summary>
        public readonly List<Circle3D> DetectionCircles;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.DetectionCircles;
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => false;
        /// <summary>
        /// Evaluated on each access, so it follows the list's current count and guards GetBounds,
        /// which throws on an empty list.
        /// </summary>
        public override bool SupportsBounds => DetectionCircles.Count > 0;
        public override bool SupportsCenter => false;

        public DetectionCirclesShapeDefinition(int aspect, List<Circle3D> circles)
        {
            Aspect = aspect;
            DetectionCircles = circles;
        }

        public override Collider GetCollider()
        {
            return new DetectionCirclesCollider();
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            return DetectionCircles;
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

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Each circle's translation serves as its midpoint; an empty list yields nothing.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            if (DetectionCircles.Count == 0)
            {
                yield break;
            }
            foreach (Circle3D c3d in DetectionCircles)
            {
                yield return c3d.Translation;
            }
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

        /// <summary>
        /// Each circle is turned into a cylinder mesh by PlaceCylinder, with twice its radius and 0
        /// as the first two arguments, at the circle's rotation and translation. The bounds of that
        /// mesh are then merged. swapYWithZ is passed through to each mesh's GetBounds.
        /// </summary>
        public override BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            if (DetectionCircles.Count == 0)
            {
                throw new System.NotSupportedException();
            }
            BoundsD b = new BoundsD();
            for (int i = 0; i < DetectionCircles.Count; i++)
            {
                Circle3D c = DetectionCircles[i];
                BoundsD nextBounds = CylinderShapeDefinition.PlaceCylinder(c.Radius * 2, 0, c.Rotation.X, c.Rotation.Y, c.Rotation.Z, c.Translation.X, c.Translation.Y, c.Translation.Z, quality, false, Color).GetBounds(swapYWithZ);
                // The first circle's bounds replace the freshly constructed BoundsD instead of
                // being merged into it, so the result depends on the circles alone.
                if (i == 0)
                {
                    b = nextBounds;
                }
                else
                {
                    b.Encapsulate(nextBounds);
                }
            }
            return b;
        }

        /// <summary>
        /// Writes six values per circle: radius, Y and Z rotation in degrees, then x, y and z
        /// translation; Rotation.X is not written. For two circles the array has 12 entries, and
        /// the second circle fills indices 6 to 11. An empty list still yields one command with no
        /// parameters.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            double[] parameters = new double[DetectionCircles.Count * 6];
            int i = 0;
            foreach (Circle3D c in DetectionCircles)
            {
                parameters[i * 6] = c.Radius;
                parameters[1 + i * 6] = c.Rotation.Y.ToDeg();
                parameters[2 + i * 6] = c.Rotation.Z.ToDeg();
                parameters[3 + i * 6] = c.Translation.X;
                parameters[4 + i * 6] = c.Translation.Y;
                parameters[5 + i * 6] = c.Translation.Z;
                i++;
            }
            yield return CommandString(Aspect, "PlaceDetectionCircles", parameters);
        }

        /// <summary>
        /// No mesh is generated, so the count is zero.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 0;
        }
    }
}
