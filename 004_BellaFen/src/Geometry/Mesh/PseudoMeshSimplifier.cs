/*
 * Runs mesh simplification on a PseudoMesh and returns the reduced result as a new PseudoMesh. The
 * constructor copies the source mesh's vertices, UVs, colors and triangles into one Simplification
 * object and keeps the mesh origin. Simplify runs the reduction on that object, then rebuilds a
 * new PseudoMesh through four callbacks, one each for vertices, UVs, colors and triangles. Finally
 * it puts the saved origin back on the new mesh.
 */
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh.Simplification;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Geometry.Mesh
{
    public class PseudoMeshSimplifier
    {
        private readonly Simplification.Simplification _simplification;
        private readonly Vector3D _meshOrigin;
        

        public PseudoMeshSimplifier(PseudoMesh pseudoMesh)
        {
            _simplification = new Simplification.Simplification(pseudoMesh.GetVertices(false), pseudoMesh.GetUvs(), pseudoMesh.GetColors(), GenerateTriangleData(pseudoMesh));
            _meshOrigin = pseudoMesh.Origin;
        }

        public PseudoMesh Simplify(double targetQuality)
        {
            _simplification.Simplify(targetQuality);
            PseudoMesh newMesh = new PseudoMesh();
            _simplification.ToMesh(v =>
            {
                // Each vertex is added with a zero offset and an identity matrix, so its
                // coordinates go in exactly as the simplification delivers them.
                newMesh.VerticesAdd(v, Vector3D.Zero, Matrix4D.Identity);
            }, u =>
            {
                newMesh.AddUv(u);
            }, c =>
            {
                newMesh.AddColor(c);
            }, t =>
            {
                newMesh.TrianglesAdd(t.A, t.B, t.C);
            });
            newMesh.Origin = _meshOrigin;
            return newMesh;
        }

        [System.Obsolete("Create an instance of PseudoMeshSimplifier and use the Simplify method")]
        public static PseudoMesh Simplify(PseudoMesh pseudoMesh, double targetQuality)
        {
            PseudoMeshSimplifier simplifier = new PseudoMeshSimplifier(pseudoMesh);
            return simplifier.Simplify(targetQuality);
        }

        /// <summary>
        /// Splits the flat index list into triangles of three consecutive indices, e.g.
        /// {0,1,2,2,1,3} gives (0,1,2) and (2,1,3), so the count is expected to be a multiple of
        /// three. Being an iterator, it reads the list only when the consumer enumerates it.
        /// </summary>
        private static IEnumerable<TriangleData> GenerateTriangleData(PseudoMesh pseudoMesh)
        {
            var triangles = pseudoMesh.Triangles;
            var triangleRange = triangles.Count;
            for (var i = 0; i < triangleRange; i += 3)
            {
                var a = triangles[i];
                var b = triangles[i + 1];
                var c = triangles[i + 2];
                yield return new TriangleData(a, b, c);
            }
        }
    }
}
