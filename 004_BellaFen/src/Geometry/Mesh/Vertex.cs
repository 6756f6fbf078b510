using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Geometry.Mesh
{
    public class Vertex : IDisposable
    {
        public Vector3D Position = new(0, 0, 0);
        public List<Vertex> Neighbors = new();
        public List<Triangle3D> Faces = new();
        /// <summary>
        /// A negative cost marks a vertex with no edge to collapse. Real costs are never negative,
        /// because edge length is at least zero and curvature starts at 0 and only grows. The float
        /// literal widens to a double near -0.01, not exactly -0.01.
        /// </summary>
        public double Distance = -0.01f;

        public int Id;

        public Vertex CollapseCandidate;

        public Vertex(Vector3D position, int id)
        {
            Position = position;
            Id = id;
        }

        public Vertex(Vector3D position)
        {
            Position = position;
        }

        public Vertex()
        {
        }


        public void RemoveIfNonNeighbor(Vertex vertex)
        {
            // removes vertex from the neighbor list if no face still shares it
            if (!Neighbors.Contains(vertex))
                return;

            // A neighbor stays while any non-null face still contains it. Null entries in Faces
            // are ignored.
            if (Faces.Where(f => f != null).Any(f => f.HasVertex(vertex)))
                return;

            
            
            Neighbors.Remove(vertex);
        }

        public void ComputeEdgeCost()
        {
            // find the edge that when collapsed will affect model the least.
            // The second vertex of that edge is stored in CollapseCandidate.
            // if we collapse edge uv by moving u to v then how
            // much different will the model change, i.e. how much "error".
            // The method of determining cost was designed in order
            // to exploit small and coplanar regions for
            // effective polygon reduction.
            CollapseCandidate = null; // candidate vertex for collapse
            if (Neighbors.Count == 0)
            {
                // a vertex without neighbors has no edge to collapse,
                // so the cost is set to a negative sentinel value.
                Distance = -0.01f;
                return;
            }

            // If every neighbor costs at least this much, CollapseCandidate stays null.
            Distance = 1000000; // start with max cost
            // search all neighboring edges for "least cost" edge
            foreach (var a in Neighbors)
            {   
                double dist= ComputeEdgeCollapseCost(a);
             
                // The strict comparison keeps the earlier neighbor in list order when costs tie.
                if (dist < Distance)
                {
                    CollapseCandidate = a; // remember this vertex
                    Distance = dist; // save distance
                }
            }
        }


        /// <summary>
        /// The cost is edge length times the largest, over all faces, of the smallest (1 - dot) / 2
        /// against the faces sharing the edge. Example: with length 2, a face at right angles to
        /// every side face (dot 0) gives 0.5, so the cost is 1. A flat neighbourhood (dot 1) costs
        /// 0.
        /// </summary>
        private double ComputeEdgeCollapseCost(Vertex vertex1)
        {
            // u = this, the vertex we will remove
            // v = the other vertex we will keep
            var edgelength = (vertex1.Position-Position).Magnitude;
           
            // With no faces at all, curvature stays 0 and the cost is 0.
            var curvature = 0.0d;

            // find the "sides" triangles that are on the edge uv. These
            // are the triangles that will possibly get removed during a collapse
            var sides = new List<Triangle3D>();

            foreach (var f in Faces)
            {
                if (f is null) continue;
                if (f.HasVertex(vertex1)) 
                    sides.Add(f);
            }

// use the triangle facing most away from the sides
// to determine our curvature term
            foreach (var f in Faces)
            {
                if (f is null) continue;
                // With no side faces this stays 1, so an edge that lies on no face gets curvature
                // 1 whenever Faces has a non-null entry.
                var mincurv = 1.0d;

                for (var j = 0; j < sides.Count; ++j)
                {
                    // use dot product of face normals.
                    if (f is not null) { 
                        mincurv = Math.Min(mincurv,
                            (1 - Vector3D.Dot(f.Normal, sides[j].Normal)) / 2.0d);
                    }
                }

                curvature = Math.Max(curvature, mincurv);
            }

            // return the "cost" of removing u.
            return edgelength * curvature;
        }


        /// IDisposable pattern for freeing memory
        
        private bool _disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Dispose managed state (managed objects).
                  
                    while (Neighbors.Count > 0)
                    {
                 
                        // This vertex leaves the neighbor's list before that neighbor leaves this
                        // list, because Neighbors[0] names a different vertex once it is removed.
                        // Each pass removes one entry, so the loop ends. Faces are left untouched.
                        Neighbors[0].Neighbors.Remove(this);
                        Neighbors.Remove(Neighbors[0]);
                    }
                }
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
    }
}
