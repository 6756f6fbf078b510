/*
 * Builds the mesh of an Hvac connector from a body's numeric parameters. The constructor converts
 * each parameter's NumericValue to double or int through HelperMath and copies placement and
 * color. GetMesh branches on CrossSectionShape. For 1, 3 and 4 it lays out an inner
 * rounded-rectangle outline and an outer flange outline, extrudes the flange over Thickness and
 * the body over Length - Thickness, and merges both into one mesh in the Rotation and Translation
 * frame. Any other value falls back to the shared dummy connector, and only mesh generation is
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using HelperMath = BellaFen.Helper;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    #region ShapeDefinition

    /// <summary>
    /// Hvac connector
    /// </summary>
    public class HvacConnectorShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        public readonly double CornerRadius;

        public readonly double CptOffset;

        public readonly int CrossSectionShape;

        public readonly double Depth;

        public readonly double DimensionBaseOuter;

        public readonly int EndPrep;

        public readonly double FlangeWidth;

        public readonly int FlowDirection;

        public readonly int ID;

        public readonly double Length;

        public readonly double PortDepth;

        public readonly int PortIndex;

        public readonly int PortStatus;

        public readonly int SymbolDefinition;

        public readonly double Thickness;

        public readonly double Width;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }


        public HvacConnectorShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            CornerRadius = HelperMath.ToDouble(body.CornerRadius.NumericValue);
            CrossSectionShape = HelperMath.ToInt(body.CrossSectionShape.NumericValue);
            Depth = HelperMath.ToDouble(body.Depth.NumericValue);
            DimensionBaseOuter = HelperMath.ToDouble(body.DimensionBaseOuter.NumericValue);
            EndPrep = HelperMath.ToInt(body.EndPrep.NumericValue);
            FlangeWidth = HelperMath.ToDouble(body.FlangeWidth.NumericValue);
            FlowDirection = HelperMath.ToInt(body.FlowDirection.NumericValue);
            Length = body.Length1;
            PortDepth = HelperMath.ToDouble(body.PortDepth.NumericValue);
            PortIndex = HelperMath.ToInt(body.PortIndex.NumericValue);
            PortStatus = HelperMath.ToInt(body.PortStatus.NumericValue);
            SymbolDefinition = HelperMath.ToInt(body.SymbolDefinition.NumericValue);
            Thickness = HelperMath.ToDouble(body.Thickness.NumericValue);
            Width = HelperMath.ToDouble(body.Width.NumericValue);
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        #endregion

        #region GetCollider

        /// <summary>
        /// Creates a new HvacConnectorCollider on every call.
        /// </summary>
        public override Collider GetCollider()
        {
            return new HvacConnectorCollider();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the dimension.
        /// </summary>
        public override Dimension Dimension => Dimension.ThreeD;

        /// <summary>
        /// Gets the type of the shape.
        /// </summary>
        public override ShapeType ShapeType => ShapeType.HvacConnector;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        #endregion

        #region IEnumerable

        /// <summary>
        /// Gets the command string.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the circles.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the edges.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the corner points.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the mid points.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        #region Mesh

        /// <summary>
        /// quality is not used; the arc resolution is fixed by the constant sides below.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            #region Place Rectangle

            // Values 1, 3 and 4 share the profile path below; any other CrossSectionShape skips to
            // the dummy connector at the end of the method.
            if (CrossSectionShape == 1 || CrossSectionShape == 3 || CrossSectionShape == 4)
            {
                var width = Width;
                var depth = Depth;
                // This single transform is applied to every vertex of both extrusions as they are
                // merged into mesh.
                var mt = new Matrix4D(Rotation, Translation);
                var mesh = new PseudoMesh();

                var widthTemp = width;
                // The 0.001 floor only matters for shape 1 with a CornerRadius that is not exactly
                // zero but below 0.001; shapes 3 and 4 replace the radius just below, and an exact
                // zero takes the sharp-corner branch.
                var cornerRadiusTemp = Math.Max(CornerRadius, 0.001);

                // With widthTemp = depth and radius depth/2 the four corner arcs meet, so the
                // profile is a circle of diameter depth and Width is ignored; for example, depth
                // 0.3 gives radius 0.15.
                if (CrossSectionShape == 4)
                {
                    widthTemp = depth;
                    cornerRadiusTemp = widthTemp / 2;
                }

                // Radius depth/2 shrinks the edges along depth to zero length, so the ends become
                // half circles joined by straight sides of length Width - Depth; this stays a
                // proper outline only while Width ≥ Depth.
                if (CrossSectionShape == 3)
                {
                    cornerRadiusTemp = depth / 2;
                }

                var listA = new List<Vector2D>();
                var listB = new List<Vector2D>();

                // An exact zero radius on shape 1 gives plain rectangles: listA is depth by width
                // centered on the origin, and listB is grown by FlangeWidth on every side. For
                // example, depth 0.4, width 0.6 and flange 0.05 put B's corners at (±0.25, ±0.35).
                if (CornerRadius == 0 && CrossSectionShape == 1)
                {
                    listA.Add(new Vector2D(-depth / 2, -widthTemp / 2));
                    listA.Add(new Vector2D(depth / 2, -widthTemp / 2));
                    listA.Add(new Vector2D(depth / 2, widthTemp / 2));
                    listA.Add(new Vector2D(-depth / 2, widthTemp / 2));

                    listB.Add(new Vector2D(-depth / 2 - FlangeWidth, -widthTemp / 2 - FlangeWidth));
                    listB.Add(new Vector2D(depth / 2 + FlangeWidth, -widthTemp / 2 - FlangeWidth));
                    listB.Add(new Vector2D(depth / 2 + FlangeWidth, widthTemp / 2 + FlangeWidth));
                    listB.Add(new Vector2D(-depth / 2 - FlangeWidth, widthTemp / 2 + FlangeWidth));
                }
                else
                {
                    Vector2D reference = default;
                    // Each step is i·π/18, or 10°. sides must stay divisible by 4 so that sides/4,
                    // sides/2 and sides·3/4 land on 90°, 180° and 270°, where the arc centre moves
                    // to the next corner; each list ends with 36 arc points plus 4 edge starts.
                    const int sides = 36;
                    for (var i = 0; i < sides; i++)
                    {
                        //Init reference to form rectangle
                        if (i == 0)
                        {
                            // Each quarter index first adds the point where a straight edge
                            // starts, then moves the arc centre to the corner that edge runs to.
                            // The arc point added at the same index is the edge's far end. For
                            // example, with depth 0.4, width 0.6 and radius 0.05, i = 0 adds (0.2,
                            // -0.25), the centre becomes (0.15, 0.25), and the 0° arc point is
                            // (0.2, 0.25).
                            listA.Add(new Vector2D(depth / 2, -widthTemp / 2 + cornerRadiusTemp));
                            listB.Add(new Vector2D(depth / 2 + FlangeWidth, -widthTemp / 2 + cornerRadiusTemp));
                            reference = new Vector2D(depth / 2 - cornerRadiusTemp, widthTemp / 2 - cornerRadiusTemp);
                        }

                        if (i == sides / 4)
                        {
                            listA.Add(new Vector2D(depth / 2 - cornerRadiusTemp, widthTemp / 2));
                            listB.Add(new Vector2D(depth / 2 - cornerRadiusTemp, widthTemp / 2 + FlangeWidth));
                            reference = new Vector2D(-depth / 2 + cornerRadiusTemp, widthTemp / 2 - cornerRadiusTemp);
                        }

                        if (i == sides / 2)
                        {
                            listA.Add(new Vector2D(-depth / 2, widthTemp / 2 - cornerRadiusTemp));
                            listB.Add(new Vector2D(-depth / 2 - FlangeWidth, widthTemp / 2 - cornerRadiusTemp));
                            reference = new Vector2D(-depth / 2 + cornerRadiusTemp, -widthTemp / 2 + cornerRadiusTemp);
                        }

                        if (i == sides * 3 / 4)
                        {
                            listA.Add(new Vector2D(-depth / 2 + cornerRadiusTemp, -widthTemp / 2));
                            listB.Add(new Vector2D(-depth / 2 + cornerRadiusTemp, -widthTemp / 2 - FlangeWidth));
                            reference = new Vector2D(depth / 2 - cornerRadiusTemp, -widthTemp / 2 + cornerRadiusTemp);
                        }

                        // listA takes the point on the arc of radius cornerRadiusTemp, and listB
                        // uses cornerRadiusTemp + FlangeWidth around the same centre, so the
                        // flange outline stays a uniform FlangeWidth outside the inner one.
                        listA.Add(new Vector2D(Math.Cos(i * Math.PI / (sides / 2)) * cornerRadiusTemp,
                                      Math.Sin(i * Math.PI / (sides / 2)) * cornerRadiusTemp) +
                                  reference);
                        listB.Add(new Vector2D(
                                      Math.Cos(i * Math.PI / (sides / 2)) * (cornerRadiusTemp + FlangeWidth),
                                      Math.Sin(i * Math.PI / (sides / 2)) * (cornerRadiusTemp + FlangeWidth)) +
                                  reference);
                    }
                }


                // Both lists gain a point in exactly the same places, so they always have equal
                // length, and one loop flattens both into interleaved pairs, with x at 2i and y at
                // 2i + 1.
                var drawingCrossSectionA = new double[listA.Count * 2];
                var drawingCrossSectionB = new double[listB.Count * 2];
                for (var i = 0; i < listA.Count; i++)
                {
                    drawingCrossSectionA[i * 2] = listA[i].X;
                    drawingCrossSectionA[i * 2 + 1] = listA[i].Y;
                    drawingCrossSectionB[i * 2] = listB[i].X;
                    drawingCrossSectionB[i * 2 + 1] = listB[i].Y;
                }

                // The flange is extruded over Thickness and the body over Length - Thickness, so
                // together they span Length; for example, Length 0.5 and Thickness 0.02 give 0.02
                // and 0.48.
                var meshB = ExtrudedSolidShapeDefinition.PlaceExtrudedSolid(1, Thickness, 0, 0, 0, -Thickness, 0, 0,
                    drawingCrossSectionB, 0, null, true, Color);

                var meshA = ExtrudedSolidShapeDefinition.PlaceExtrudedSolid(1, Length - Thickness, 0, 0, 0, -Length, 0,
                    0, drawingCrossSectionA, 0,
                    null, true, Color);

                // Vertices and normals of each mesh are read with matching indices, so vertex i is
                // paired with normal i when added.
                var verticesB = meshB.GetVertices(false);
                var verticesA = meshA.GetVertices(false);
                var normalB = meshB.GetNormals(false);
                var normalA = meshA.GetNormals(false);

                // Flange vertices are added first, which is why meshA's triangle indices are
                // shifted by verticesB.Count further down; swapping the order of these loops would
                // require changing that offset.
                for (var i = 0; i < verticesB.Count; i++)
                {
                    mesh.VerticesAdd(verticesB[i], normalB[i], mt);
                }

                for (var i = 0; i < verticesA.Count; i++)
                {
                    mesh.VerticesAdd(verticesA[i], normalA[i], mt);
                }

                foreach (var itTriangle in meshB.Triangles)
                {
                    mesh.Triangles.Add(itTriangle);
                }

                foreach (var itTriangle in meshA.Triangles)
                {
                    mesh.Triangles.Add(verticesB.Count + itTriangle);
                }
                // Colors are appended one per merged vertex only after all vertices exist, so the
                // color count matches the vertex count.
                if (Color.HasValue)
{
    var max = mesh.GetVertices(false).Count;
    for (var i = 0; i < max; i++)
    {
        mesh.AddColor(Color.Value);
    }
}

                return mesh;
            }

            #endregion
            #region Place dummy connector

            // Reached for any CrossSectionShape other than 1, 3 or 4; only on this path does
            // GlobalScale affect the result, since the profile path uses Width, Depth and the
            // other sizes unscaled.
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);

            #endregion
        }

        #endregion

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }
        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
