/*
 * Collects distinct 3D points, rounding each to five decimals so nearly equal points share one
 * index; entries are only appended, so an index stays valid.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Projections
{
    public class VertexList
    {
        private List<Vector3D> Vertices;
        public int GetIndex(Vector3D v, int startIndex)
        {
            Vector3D testV = new Vector3D(Math.Round(v.X,5), Math.Round(v.Y, 5), Math.Round(v.Z, 5));
            // Linear search over all stored points; 1.000004 rounds to 1.0 and matches an existing
            // 1.0.
            int location = Vertices.FindIndex(x => x == testV);
            if (location != -1) 
                return location;
            Vertices.Add(testV);
            return Vertices.Count - 1;
        }

        public int Count => Vertices.Count;

        public Vector3D GetVector(int i)
        {
            return Vertices[i];
        }

        public VertexList()
        {
            Vertices = new List<Vector3D>();
        }
    }
}
