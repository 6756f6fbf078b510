using System;

namespace BellaFen.Algebra
{
    /// <summary>
    /// Open polyline through the given vertices; shape edges use two of them.
    /// </summary>
    [Serializable]
    public class Polygon3D
    {
        public Vector3D[] Vertices;

        public DetectionEdgeType EdgeType;

        public Polygon3D(params Vector3D[] vertices) : this(vertices, DetectionEdgeType.Default)
        {
        }

        public Polygon3D(Vector3D[] vertices, DetectionEdgeType edgeType)
        {
            Vertices = vertices;
            EdgeType = edgeType;
        }
    }
}
