/*
 * Describes a vessel end with a given diameter and length, selected by EndType. It builds its mesh
 * by sampling a 2D profile and revolving it through a full turn with
 * RotationalSolidShapeDefinition.PlaceRotationalSolid. Only mesh generation and bounds are flagged
 * as supported, and most other queries throw. The profile is built from two candidate curves
 * sampled across half the diameter. The code switches from one curve to the other at the first
 * sample where the gap between them stops shrinking.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;
using Collider = BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders.Collider;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class VesselEndShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Zero selects the first set of profile factors in GetMesh; any other value selects the
        /// second set.
        /// </summary>
        public readonly int EndType;
        public readonly double Diameter;
        public readonly double Length;

        /// <summary>
        /// Sealed, so the assignments made in the constructors cannot be routed to an override in a
        /// derived class.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.VesselEnd;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public VesselEndShapeDefinition(int aspect, int endType, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            EndType = endType;
            Length = length;
            Rotation = rotation;
            Translation = translation;
        }

        public VesselEndShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Diameter = body.Diameter1;
            // The body's end type is converted from its numeric value, so only zero versus
            // non-zero matters to GetMesh.
            EndType = body.EndType.NumericValue.ToInt();
            Length = body.Length1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new VesselEndCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            double L1, L2, transLength;
            // The two branches differ only in the factors applied to Diameter and Length; L1, L2
            // and transLength feed the two curve formulas below.
            if (EndType == 0)
            {
                L1 = 1 * Diameter;
                L2 = 0.1 * Diameter;
                transLength = 0.1935 * Diameter - 0.455 * Length;
            }
            else
            {
                L1 = 0.8 * Diameter;
                L2 = 0.154 * Diameter;
                transLength = 0.255 * Diameter - 0.635 * Length;
            }

            List<Vector2D> points = new List<Vector2D>();

            // steady latches: once set, it is never cleared, so every later sample uses the
            // xEllipsoidal curve. lastDiff starts at infinity, so the first sample can never set
            // it.
            bool steady = false;
            double lastDiff = double.PositiveInfinity;

            // Takes 90 samples of y, starting at 0 in steps of Diameter/180 and stopping one step
            // short of Diameter/2. For Diameter = 1.8, the step is 0.01 and the last sample is y =
            // 0.89.
            for (int i = 0; i < 90; i++)
            {
                double y = i * (Diameter / 2 / 90);

                // Both values are x coordinates on circular arcs. The first arc has radius Length
                // + L2 and is centred at y = Diameter/2 - (Length + L2). The second has radius L1
                // + Length, is centred at y = 0, and is shifted in x by transLength - L1.
                double xEllipsoidal = Math.Sin(Math.Acos((y + Length + L2 - Diameter / 2) / (Length + L2))) * (Length + L2);
                double xElliptical = Math.Sin(Math.Acos((y / (L1 + Length)))) * (L1 + Length) + (transLength - L1);

                // The switch happens at the first sample where the gap between the two curves
                // grows compared with the previous sample.
                if (Math.Abs(xEllipsoidal - xElliptical) > lastDiff)
                {
                    steady = true;
                }
                lastDiff = Math.Abs(xEllipsoidal - xElliptical);

                // After the switch, every sample is kept. Before it, only every sixth sample (i =
                // 0, 6, 12, ...) is kept, so the xElliptical part is sampled more coarsely.
                if (steady)
                {
                    points.Add(new Vector2D(xEllipsoidal, y));
                }
                else if (i % 6 == 0)
                {
                    points.Add(new Vector2D(xElliptical, y));
                }
            }
            // Closes the profile at x = 0, y = Diameter/2, a point the loop never reaches.
            points.Add(new Vector2D(0, Diameter / 2));

            // Flattens the points into interleaved x, y pairs with x negated, which is the layout
            // PlaceRotationalSolid receives here.
            double[] profileArray = new double[points.Count * 2];
            int arrayIndex = 0;
            foreach (Vector2D v3d in points)
            {
                profileArray[arrayIndex * 2] = -v3d.X;
                profileArray[arrayIndex * 2 + 1] = v3d.Y;
                arrayIndex++;
            }
            // An angle of 2π revolves the profile through a full turn.
            return RotationalSolidShapeDefinition.PlaceRotationalSolid(2 * Math.PI, 1, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, profileArray, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Computed from quality alone, e.g. 200 for quality 10, regardless of how many profile
        /// points GetMesh produced.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 2 * quality * quality;
        }
    }
}
