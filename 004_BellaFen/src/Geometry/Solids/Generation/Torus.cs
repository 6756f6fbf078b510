/*
 * Generates a tube of diameter Diameter swept through Angle radians along an arc of radius Radius.
 * The arc starts at the origin heading along +X and bends toward +Y around the centre (0, Radius,
 * 0). Rings of 12 points are placed at evenly spaced stations on the arc. The vertices are
 * rotated, then translated, then stitched ring to ring into quads, giving 2 + 12·(segments+1)
 * vertices.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Solids.Generation
{
    class Torus : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.Torus;
            }
        }
        public void GenerateMeshData(
            ShapeDefinition shapeDefinition,
            out IList<Vector3D> outVertices,
            out IList<int> outTriangleIndices)
        {
            var outVertexCountRadial = 12;
            var outVertexCountTubular = 12;

            var torusShapeDefinition = (TorusShapeDefinition) shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();

            // Segments scale with the fraction of a full turn swept, never below one. For Angle =
            // π/2, round(12·0.25) = 3, which gives 4 rings.
            var tubularSegments = Math.Max((int)Math.Round(outVertexCountTubular * torusShapeDefinition.Angle/( 2.0 * Math.PI)),1);

            // Indices 0 and 1 hold the start and end points of the centreline arc, so ring
            // vertices begin at index 2.
            outVertices.Add(new Vector3D(0.0,0.0,0.0));
            outVertices.Add(new Vector3D(Math.Sin(torusShapeDefinition.Angle)*torusShapeDefinition.Radius,torusShapeDefinition.Radius-Math.Cos(torusShapeDefinition.Angle)*torusShapeDefinition.Radius,0.0));

            for (var j = 0; j <= tubularSegments; j++)
            {

                var anglej = j *  (torusShapeDefinition.Angle/tubularSegments);
                var cosj = Math.Cos(anglej);
                var sinj = Math.Sin(anglej);

                for (var i = 0; i <= outVertexCountRadial - 1; i++)
                {
                    var anglei = i * (Helper.ToRad(360) / outVertexCountRadial);
                    // distance is the point's offset from the arc centre within the arc plane. At
                    // i=0 it is Radius + Diameter/2, the outer side of the tube. The third
                    // coordinate carries the out-of-plane part.
                    var distance = torusShapeDefinition.Radius + torusShapeDefinition.Diameter / 2 * Math.Cos(anglei);
                    outVertices.Add(new Vector3D(sinj*distance, -cosj * distance+torusShapeDefinition.Radius,  -torusShapeDefinition.Diameter/2 * Math.Sin(anglei)));
                }
            }

            var rotationMatrix = new Matrix4D(torusShapeDefinition.Rotation);

            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] = (rotationMatrix.Transform(outVertices[i]));
            }


            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] += (torusShapeDefinition.Translation);
            }

            // Point i of ring j is vertex 2 + 12j + i. For j=0, i=0 the quad is (2,3,14) and
            // (3,15,14).
            for (var j = 0; j <= tubularSegments - 1; j++)
            {
                for (var i = 0; i <= outVertexCountRadial - 2; i++)
                {
                    outTriangleIndices.Add(2 + j * outVertexCountRadial + i);
                    outTriangleIndices.Add(2 + j * outVertexCountRadial + i + 1);
                    outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial + i);

                    outTriangleIndices.Add(2 + (j) * outVertexCountRadial + i + 1);
                    outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial + i + 1);
                    outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial + i);
                }
                // Seam quad from point 11 back to point 0 of the same two rings; for j=0 it is
                // (13,2,25) and (2,14,25).
                outTriangleIndices.Add(2 + (j) * outVertexCountRadial + (outVertexCountRadial - 1));
                outTriangleIndices.Add(2 + (j) * outVertexCountRadial);
                outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial + (outVertexCountRadial - 1));

                outTriangleIndices.Add(2 + (j) * outVertexCountRadial);
                outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial);
                outTriangleIndices.Add(2 + (j + 1) * outVertexCountRadial + (outVertexCountRadial - 1));
            }
        }
    }
}
