/*
 * Supplies camera settings for fixed view directions and classifies mesh edges for silhouette
 * lines. CameraInfo turns a ViewDirection into a vertical and a horizontal angle, builds Matrix
 * from them and records a matching UnityEuler triple. EdgeList collects the normals of every
 * triangle added through AddEdges, grouped per undirected vertex pair. EdgeLine then classifies
 * one edge from those normals and marks it done, so all AddEdges calls must come before the
 * EdgeLine queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using static BellaFen.Geometry.Projections.ViewDirection;

namespace BellaFen.Geometry.Projections
{
    public class CameraInfo
    {
        public Matrix4D Matrix;
        public bool UseMatrix;
        public Vector3D Depth;
        public Vector3D UnityEuler;

        /// <summary>
        /// Angles are in degrees, and a ViewDirection not listed leaves both at 0 and UnityEuler
        /// unassigned; UseMatrix keeps its default false and Depth is a fresh default Vector3D.
        /// UnityEuler's first value equals the vertical angle modulo 360, so -90 becomes 270. Its
        /// second equals the horizontal angle minus 90, modulo 360, in every case except
        /// FromBottom; e.g. FromNorth 270 gives 180 and FromTopSouthEast 45 gives 315.
        /// </summary>
        public CameraInfo(ViewDirection viewDirection)
        {
            double this_vertical_rotation = 0;
            double this_horizontal_rotation = 0;
            Depth = new Vector3D();
            switch (viewDirection)
            {
                case FromNorth:
                    this_vertical_rotation = 0;
                    this_horizontal_rotation = 270;
                    UnityEuler = new Vector3D(0, 180, 0);
                    break;

                case FromEast:
                    this_vertical_rotation = 0;
                    this_horizontal_rotation = 0;
                    UnityEuler = new Vector3D(0,270,0);
                    break;

                case FromSouth:
                    this_vertical_rotation = 0;
                    this_horizontal_rotation = 90;
                    UnityEuler = new Vector3D(0, 0, 0);
                    break;

                case FromWest:
                    this_vertical_rotation = 0;
                    this_horizontal_rotation = 180;
                    UnityEuler = new Vector3D(0, 90, 0);
                    break;

                case FromTop:
                    this_vertical_rotation = 90;
                    this_horizontal_rotation = 90;
                    UnityEuler = new Vector3D(90,  0, 0);
                    break;

                case FromBottom:
                    this_vertical_rotation = -90;
                    this_horizontal_rotation = -90;
                    UnityEuler = new Vector3D(270, 0, 0);
                    break;

                case FromTopSouthWest:
                    this_vertical_rotation = 35.264;
                    this_horizontal_rotation = 135;
                    UnityEuler = new Vector3D(35.264, 45, 0);
                    break;

                case FromTopSouthEast:
                    this_vertical_rotation = 35.264;
                    this_horizontal_rotation = 45;
                    UnityEuler = new Vector3D(35.264, 315, 0);
                    break;

                case FromTopNorthWest:
                    this_vertical_rotation = 35.264;
                    this_horizontal_rotation = 225;
                    UnityEuler = new Vector3D(35.264, 135 , 0);
                    break;

                case FromTopNorthEast:
                    this_vertical_rotation = 35.264;
                    this_horizontal_rotation = 315;
                    UnityEuler = new Vector3D(35.264, 225  , 0);
                    break;

                case FromBottomSouthWest:
                    this_vertical_rotation = -35.264;
                    this_horizontal_rotation = 135;
                    UnityEuler = new Vector3D(-35.264, 45, 0);
                    break;

                case FromBottomSouthEast:
                    this_vertical_rotation = -35.264;
                    this_horizontal_rotation = 45;
                    UnityEuler = new Vector3D(-35.264, 315, 0);
                    break;

                case FromBottomNorthWest:
                    this_vertical_rotation = -35.264;
                    this_horizontal_rotation = 225;
                    UnityEuler = new Vector3D(-35.264, 135, 0);
                    break;

                case FromBottomNorthEast:
                    this_vertical_rotation = -35.264;
                    this_horizontal_rotation = 315;
                    UnityEuler = new Vector3D(-35.264, 225, 0);
                    break;
            }
            // Both angles are converted to radians and passed as a component of a Matrix4D's first
            // argument, vertical as the second component and horizontal as the third. Each gets a
            // default Vector3D as second argument, and the vertical matrix is the left operand.
            Matrix = new Matrix4D(new Vector3D(0, this_vertical_rotation * Math.PI / 180, 0),new Vector3D())
                    * new Matrix4D(new Vector3D(0, 0, this_horizontal_rotation * Math.PI / 180), new Vector3D());
        }

    }
    /// <summary>
    /// Holds the normals of every triangle sharing one edge; Done is set by EdgeLine once the edge
    /// has been classified.
    /// </summary>
    public class EdgeListEdge
    {
        public List<Vector3D> Normals;
        public bool Done;
        public EdgeListEdge()
        {
            Normals = new List<Vector3D>();
        }


    }

    public class EdgeList
    {
        /// <summary>
        /// Keyed by the smaller and larger vertex index joined by a space, so edges 7-3 and 3-7
        /// both use "3 7".
        /// </summary>
        private readonly Dictionary<string, EdgeListEdge> _edges;

        /// <summary>
        /// Registers the three edges of triangle a, b, c, creating an entry on first sight, and
        /// appends normal to each. Adding the same triangle twice appends its normal twice, which
        /// EdgeLine then counts as two triangles.
        /// </summary>
        public void AddEdges(Vector3D normal, int a, int b, int c)
        {
            string k = Math.Min(a, b).ToString() + " " + Math.Max(a, b).ToString();
            string l = Math.Min(b, c).ToString() + " " + Math.Max(b, c).ToString();
            string m = Math.Min(c, a).ToString() + " " + Math.Max(c, a).ToString();
            if (!_edges.Keys.Contains(k))
            {
                _edges[k] = new EdgeListEdge();
            }
            if (!_edges.Keys.Contains(l))
            {
                _edges[l] = new EdgeListEdge();
            }
            if (!_edges.Keys.Contains(m))
            {
                _edges[m] = new EdgeListEdge();
            }
            _edges[k].Normals.Add(normal);
            _edges[l].Normals.Add(normal);
            _edges[m].Normals.Add(normal);
        }

        /// <summary>
        /// Checks if the edge belongs to silhouette.
        /// </summary>
        /// <param name="a">the first index of edge</param>
        /// <param name="b">the seconds index of ege</param>
        /// <returns>
        /// 1 if edge has at least one triangle which is visible. 
        /// -1 if edge has at least one hidden triangle. 
        /// 2 if the triangles of the edge face opposite sides or there are more than two of them.
        /// 0 if edge is in plane with all its triangles.
        /// </returns>
        public int EdgeLine(int a, int b)
        {
            // The dictionary indexer throws KeyNotFoundException for an edge never passed to
            // AddEdges. Once Done is set every later call returns 0, so a nonzero result comes at
            // most once per edge.
            string i = Math.Min(a, b).ToString() + " " + Math.Max(a, b).ToString();
            if (_edges[i].Done)
            {
                return 0;
            }
            if (_edges[i].Normals.Count == 0)
            {
                return 0;
            }
            if (_edges[i].Normals.Count == 1)
            {
                _edges[i].Done = true;
                return 1;
            }
            // Reached only with two or more normals. Only X components decide facing: two normals
            // of opposite X sign give 2, and a zero X never counts as opposite.
            var normal1 = _edges[i].Normals[0];
            var normal2 = _edges[i].Normals[1];
            if ((_edges[i].Normals.Count == 2) && (normal1.X * normal2.X < 0 ))
            {
                _edges[i].Done = true;
                return 2;
            }
            if (_edges[i].Normals.Count > 2)
            {
                _edges[i].Done = true;
                return 2;
            }
            // Example: normals (1, 0, 0) and (0.5, 0.866, 0) have an X product of 0.5, so not 2.
            // They meet at 60 degrees, above π/4, and the first normal's X is 1, so the result is
            // 1; at π/4 or less the edge counts as flat and gives 0.
            if (normal1.AngleTo(normal2) > Math.PI / 4)
            {
                if (normal1.X < 0)
                {
                    _edges[i].Done = true;
                    return -1;
                }
                _edges[i].Done = true;
                return 1;
            }
            _edges[i].Done = true;
            return 0;
        }

        public EdgeList()
        {
            _edges = new Dictionary<string, EdgeListEdge>();
        }
    }
}
