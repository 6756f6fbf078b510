/*
 * Turns a 2D profile into the side walls of a prism along X. Each profile point (X, Y) becomes two
 * vertices, (0, X, Y) and (Length, X, Y). Consecutive pairs are joined by two triangles, and the
 * last pair is joined back to the first. Rotation and then translation come after the indexing,
 * which depends only on vertex order.
 */
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Solids.Generation
{
    class ExtrudedSolid : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.ExtrudedSolid;
            }
        }


        public void GenerateMeshData(
            ShapeDefinition shapeDefinition,
            out IList<Vector3D> outVertices,
            out IList<int> outTriangleIndices)
        {
            var extrudedSolidShapeDefinition = (ExtrudedSolidShapeDefinition)shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();

            foreach (Vector2D vertex in extrudedSolidShapeDefinition.Vertices)
            {
                outVertices.Add(new Vector3D(0.0,vertex.X,vertex.Y));
                outVertices.Add(new Vector3D(extrudedSolidShapeDefinition.Length,vertex.X,vertex.Y));
            }


            // Profile point k owns vertices 2k and 2k+1. For a 4-point profile (8 vertices), i
            // runs 0..2 and the first quad is (0,1,2) and (2,1,3).
            for (var i = 0; i <= (outVertices.Count / 2) - 2; i++)
            {
                outTriangleIndices.Add(i * 2);
                outTriangleIndices.Add(i * 2 + 1);
                outTriangleIndices.Add(i * 2 + 2);

                outTriangleIndices.Add(i * 2 + 2);
                outTriangleIndices.Add(i * 2 + 1);
                outTriangleIndices.Add(i * 2 + 2 + 1);
            }


            // Closing quad from the last profile point back to the first: with 8 vertices it adds
            // (6,7,0) and (0,7,1).
            outTriangleIndices.Add(outVertices.Count-2);
            outTriangleIndices.Add(outVertices.Count-1);
            outTriangleIndices.Add(0);

            outTriangleIndices.Add(0);
            outTriangleIndices.Add(outVertices.Count - 1);
            outTriangleIndices.Add(1);

            var rotationMatrix = new Matrix4D(extrudedSolidShapeDefinition.Rotation);

            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] = (rotationMatrix.Transform(outVertices[i]));
            }

            for (var i = 0; i <= outVertices.Count - 1; i++)
            {
                outVertices[i] += (extrudedSolidShapeDefinition.Translation);
            }
        }
    }
}
