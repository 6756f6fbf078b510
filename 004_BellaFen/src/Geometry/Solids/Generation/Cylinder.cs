/*
 * Builds a closed triangle mesh for a cylinder whose axis runs along X from 0 to Length. The mesh
 * has two cap centres and twelve rim points at each end. The definition's rotation and then its
 * translation are applied to every vertex, and indices are stitched as triples into the fresh
 * vertex list returned through the out parameter.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Solids.Generation
{
    class Cylinder : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.Cylinder;
            }
        }


        public void GenerateMeshData(
            ShapeDefinition shapeDefinition,
            out IList<Vector3D> outVertices,
            out IList<int> outTriangleIndices)
        {
            // Rim points per end. Vertex 2+2k is on the x=0 rim and 3+2k on the x=Length rim,
            // giving 26 vertices. The index loops also use this value, so changing it resizes
            // everything together.
            var outVertexCount = 12;

            // A definition of any other type throws InvalidCastException here.
            var cylinderShapeDefinition = (CylinderShapeDefinition)shapeDefinition;

            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();

            outVertices.Add(new Vector3D(0.0,0.0,0.0));
            outVertices.Add(new Vector3D(cylinderShapeDefinition.Length, 0.0,0.0));

            for (var i = 0; i <= outVertexCount - 1; i++)
            {
                // Point k lies k twelfths of a full turn (Helper.ToRad(360)) round, at (x,
                // sin·D/2, cos·D/2). So k=0 sits at +Z and k=3 at +Y.
                var angle = i * Helper.ToRad(360) / outVertexCount;
                outVertices.Add(new Vector3D(0.0,Math.Sin(angle)*cylinderShapeDefinition.Diameter/2, Math.Cos(angle) * cylinderShapeDefinition.Diameter / 2));
                outVertices.Add(new Vector3D(cylinderShapeDefinition.Length, Math.Sin(angle) * cylinderShapeDefinition.Diameter / 2, Math.Cos(angle) * cylinderShapeDefinition.Diameter / 2));
            }

            // Rotation runs before translation, so the cylinder turns about its near cap centre
            // rather than about the world origin.
            var rotationMatrix = new Matrix4D(cylinderShapeDefinition.Rotation);

            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] = (rotationMatrix.Transform(outVertices[i]));
            }


            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] += (cylinderShapeDefinition.Translation);
            }


            // Iteration i covers rim segment k=i-1 to k=i, which is 11 of the 12 segments. Each
            // iteration adds a near cap triangle, a far cap triangle and two side triangles. For
            // i=1 these are (0,2,4), (1,3,5), (2,3,4) and (3,5,4).
            for (var i = 1; i <= outVertexCount - 1; i++)
            {
                outTriangleIndices.Add(0);
                outTriangleIndices.Add(i * 2);
                outTriangleIndices.Add(i * 2 + 2);

                outTriangleIndices.Add(1);
                outTriangleIndices.Add(i * 2 + 1);
                outTriangleIndices.Add(i * 2 + 2 + 1);

                outTriangleIndices.Add(i * 2);
                outTriangleIndices.Add(i * 2 + 1);
                outTriangleIndices.Add(i * 2 + 2);

                outTriangleIndices.Add(i * 2 + 1);
                outTriangleIndices.Add(i * 2 + 3);
                outTriangleIndices.Add(i * 2 + 2);
            }

            // Wraps rim point 11 (24, 25) back to point 0 (2, 3). Without these four triangles a
            // gap would be left there, and with them the total reaches 48.
            outTriangleIndices.Add(0);
            outTriangleIndices.Add(outVertexCount * 2);
            outTriangleIndices.Add(2);

            outTriangleIndices.Add(1);
            outTriangleIndices.Add(outVertexCount * 2 + 1);
            outTriangleIndices.Add(3);

            outTriangleIndices.Add(outVertexCount * 2);
            outTriangleIndices.Add(outVertexCount * 2 + 1);
            outTriangleIndices.Add(2);

            outTriangleIndices.Add(outVertexCount * 2 + 1);
            outTriangleIndices.Add(3);
            outTriangleIndices.Add(2);
        }
    }
}
