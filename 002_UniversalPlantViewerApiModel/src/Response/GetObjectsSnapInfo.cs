/*
 * A reply mapping object Guids to snap data: points, edges given as lists of points, and circles,
 * each with a centre, a float radius and a normal vector.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class SnapInfo
    {
        public List<Vector3> Points;
        public List<List<Vector3>> Edges;
        public List<SnapCircle> Circles;
    }

    public class SnapCircle
    {
        public Vector3 Center;
        public float Radius;
        public Vector3 Normal;
    }

    public class GetObjectsSnapInfo
    {
        public Dictionary<Guid, SnapInfo> ObjectsSnapInfo { get; set; }

    }
}
