/*
 * Marks PseudoMesh vertices for deletion by testing them against bounds or shape colliders, then
 * drops every triangle that uses a marked vertex. Vertices, normals and colours are passed through
 * unchanged, so the remaining triangle indices stay valid and marked vertices simply become
 * unused.
 */
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using UnityEngine;

namespace BellaFen.Geometry.Mesh
{
    public static class MeshCutter
    {
        public enum CutterMode
        {
            DropByTouchedCorners
        }

        public static PseudoMesh Cut(PseudoMesh inputMesh, List<BoundsD> outerHull, List<BoundsD> innerHull, CutterMode cutterMode)
        {
            // With no outer bounds, one BoundsD of infinite extent is added to the caller's own
            // list, so that list is changed by the call.
            if (outerHull.Count == 0)
                outerHull.Add(new BoundsD(new Vector3D(0, 0, 0), new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity)));
            var vertices = inputMesh.GetVertices();
            bool[] deleteIndices = new bool[vertices.Count];

            var index = 0;
            foreach (var vertex in vertices)
            {
                // A vertex is deleted when no outer bounds contain it or, if one does, when any
                // inner bounds contain it.
                var toDelete = outerHull.All(boundsD => !boundsD.Contains(vertex));
                if (!toDelete)
                {
                    if (innerHull.Any(boundsD => boundsD.Contains(vertex)))
                        toDelete = true;
                }
                deleteIndices[index] = toDelete;
                index++;
            }
            var newTriangles = GetNewTriangles(inputMesh, deleteIndices);
            return new PseudoMesh(inputMesh.GetVertices().ToList(), newTriangles, inputMesh.GetNormals().ToList(), inputMesh.GetColors().ToList());
        }

        public static PseudoMesh Cut(PseudoMesh inputMesh, List<BellaFen.Geometry.Solids.Detection.ShapeDefinitions.ShapeDefinition> outerHull, bool invert, out bool[] deleteIndices)
        {
            // When the list is empty, a default sphere definition with an infinite parameter is
            // likewise added to the caller's list.
            if (outerHull.Count == 0)
                outerHull.Add(new Solids.Detection.ShapeDefinitions.SphereShapeDefinition(1, double.PositiveInfinity, new Vector3D(0, 0, 0), new Vector3D(0, 0, 0)));
            var vertices = inputMesh.GetVertices();
            var localDelIndices = new bool[vertices.Count];

            var index = 0;
            foreach (var vertex in vertices)
            {
                // A vertex starts as deleted, or as kept when invert is set, and flips once any
                // shape with a collider contains it; shapes whose SupportsCollider is false never
                // count as containing it.
                var toDelete = !invert;
                foreach (var shape in outerHull)
                {
                    if (shape.SupportsCollider && shape.GetCollider().Contains(vertex, 0))
                    {
                        toDelete = invert;
                        break;
                    }
                }
                localDelIndices[index] = toDelete;
                index++;
            }
            // The per-vertex flags are also handed back through deleteIndices, one for each vertex
            // of inputMesh.
            deleteIndices = localDelIndices;
            var newTriangles = GetNewTriangles(inputMesh, localDelIndices);
            return new PseudoMesh(inputMesh.GetVertices().ToList(), newTriangles, inputMesh.GetNormals().ToList(), inputMesh.GetColors().ToList());
        }

        public static List<int> GetNewTriangles(PseudoMesh inputMesh, bool[] delete)
        {
            var newTriangles = new List<int>();
            for (int i = 0; i < inputMesh.Triangles.Count; i+=3)
            {
                var t0 = inputMesh.Triangles[i];
                var t1 = inputMesh.Triangles[i+1];
                var t2 = inputMesh.Triangles[i+2];
                // One marked corner is enough to drop a triangle, so delete must have an entry for
                // every index the triangles use.
                if (!(delete[t0] || delete[t1] || delete[t2]))
                {
                    newTriangles.Add(t0);
                    newTriangles.Add(t1);
                    newTriangles.Add(t2);
                }
            }
            return newTriangles;
        }
    }
}
