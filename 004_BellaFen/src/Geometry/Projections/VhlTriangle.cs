/*
 * Stores a triangle as three indices into a shared VertexList and looks positions up on demand.
 * Depth is the mean X of its corners. Construction registers its edges, together with a normal
 * built from the A−B and B−C directions, in the per-mesh EdgeList.
 */
using BellaFen.Geometry.Mesh;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Projections
{
    public class VhlTriangle
    {
        public readonly int A;
        public readonly int B;
        public readonly int C;

        private VertexList V;
        private EdgeList E;
        
        public string Name;

        public double Depth => (V.GetVector(A).X + V.GetVector(B).X + V.GetVector(C).X) / 3.0;

        public Vector3D N => (V.GetVector(A) - V.GetVector(B)).Normalized * (V.GetVector(B) - V.GetVector(C)).Normalized;

        /// <summary>
        /// Each edge's value comes from EdgeList.EdgeLine; PrepareLines draws only edges where it
        /// is nonzero and uses it as the line thickness.
        /// </summary>
        public int AtoB => E.EdgeLine(A, B);
        public int BtoC => E.EdgeLine(B, C);
        public int CtoA => E.EdgeLine(C, A);
        
        
        public VhlTriangle(ref VertexList v, int startIndex, ref EdgeList e, Vector3D a, Vector3D b, Vector3D c, string name)
        {
            Name = name;
            V = v;
            E = e;
            A = v.GetIndex(a, startIndex);
            B = v.GetIndex(b, startIndex);
            C = v.GetIndex(c, startIndex);

            Vector3D N = this.N;
            e.AddEdges(N, A, B, C);
        }
    }
}
