/*
 * Keeps a triangle mesh as per-vertex lists (positions, normals, colors, uvs) plus a flat index
 * list holding three indices per triangle. Callers read the data directly or through wrapping
 * views that convert to engineering coordinates (Y and Z swapped) or to Unity vectors on each
 * access. Vertices are added through a transform matrix, or the constructor adopts the caller's
 * lists without copying. Analysis methods work from the stored data: bounds, a dominant edge or
 * normal direction, a circle fitted from projected normal lines, and circle candidates found by
 * walking an adjacency table that Circles builds into _verticesWithGotos. Clip cuts triangles
 * against each plane of a box in turn and builds a new mesh whose normals are recalculated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BellaFen.Algebra;
using UnityEngine;
using Color = System.Drawing.Color;
using Plane = BellaFen.Algebra.Plane;

namespace BellaFen.Geometry.Mesh
{
    public class PseudoMesh
    {
        
        #region Fields
        
        public Vector3D Origin;
        /// <summary>
        /// Vertex positions. Normals, colors and uvs, when present, are indexed in step with this
        /// list, and Triangles holds indices into it. The constructor can replace it with the
        /// caller's list, so later additions here also show up in that list.
        /// </summary>
        private readonly List<Vector3D> _vertices = new List<Vector3D>();

        private readonly List<Vector2D> _uvs = new List<Vector2D>();
        /// <summary>
        /// Reports only the first stored color; it is null when the mesh holds no colors.
        /// </summary>
        public System.Nullable<UnityEngine.Color32> Color
        {
            get
            {
                if (_colors.Count > 0)
                {
                    return _colors[0];
                }
                return null;
            }
        }
        private readonly List<Vector3D> _normals = new List<Vector3D>();
        /// <summary>
        /// Only the color overload of VerticesAdd, AddColor and SetColors append here, so keeping
        /// this list the same length as _vertices is up to the caller.
        /// </summary>
        private readonly List<UnityEngine.Color32> _colors = new List<UnityEngine.Color32>();
        #endregion
        
        #region Getters
        /// <returns>Bounds with engineering coordinates</returns>
        public BoundsD GetBounds(bool swapYWithZ)
        {
            // Min starts at +infinity and max at -infinity, so the first vertex sets both; with no
            // vertices they stay infinite.
            var vectorMin = new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            var vectorMax = new Vector3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);

            foreach (var vertex in _vertices)
            {
                if (vertex.X < vectorMin.X)
                {
                    vectorMin.X = vertex.X;
                }

                if (vertex.Y < vectorMin.Y)
                {
                    vectorMin.Y = vertex.Y;
                }

                if (vertex.Z < vectorMin.Z)
                {
                    vectorMin.Z = vertex.Z;
                }


                if (vertex.X > vectorMax.X)
                {
                    vectorMax.X = vertex.X;
                }

                if (vertex.Y > vectorMax.Y)
                {
                    vectorMax.Y = vertex.Y;
                }

                if (vertex.Z > vectorMax.Z)
                {
                    vectorMax.Z = vertex.Z;
                }
            }
            var bounds = new BoundsD();
            bounds.SetMinMax(vectorMin, vectorMax);
            // The swap is applied to the finished box, not to each vertex.
            if (swapYWithZ)
            {
                bounds = bounds.ToEngineeringCoordinates();
            }

            // Each extent is raised to at least 0.001 so a flat mesh still gets a box with volume;
            // a mesh lying entirely in the plane Z = 5 has a Z extent of 0, which becomes 0.001.
            var extents = bounds.Extents;
            extents.X = Math.Max(extents.X, 0.001);
            extents.Y = Math.Max(extents.Y, 0.001);
            extents.Z = Math.Max(extents.Z, 0.001);
            bounds.Extents = extents;
            return bounds;
        }
        /// <returns>Bounds with unity coordinates</returns>
        public UnityEngine.Bounds GetUnityBounds(bool swapYWithZ)
        {
            // The box is computed in double precision first and converted only at the end.
            return GetBounds(swapYWithZ).ToUnityBounds();
        }

        /// <returns>Vertices with engineering coordinates</returns>
        public System.Collections.Generic.IList<Vector3D> GetVertices(bool swapYWithZ = false)
        {
            // Returns a live view over the stored list, not a copy: each read converts the
            // element, and a write through the indexer stores the converted value back into the
            // mesh. The same Swap function is passed for both directions.
            return new VertexWrapper<Vector3D, Vector3D>(_vertices, swapYWithZ, Swap, Swap);
        }
        /// <returns>Vertices with unity coordinates</returns>
        public System.Collections.Generic.IList<UnityEngine.Vector3> GetUnityVertices(bool swapYWithZ)
        {
            // Same live view, but each Vector3D becomes a float-based Unity Vector3 on read, and
            // is converted back on write.
            return new VertexWrapper<Vector3D, UnityEngine.Vector3>(_vertices, swapYWithZ, ConvertAndSwap, ConvertAndSwap);
        }
        /// <returns>Normals with engineering coordinates</returns>
        public System.Collections.Generic.IList<Vector3D> GetNormals(bool swapYWithZ = false)
        {
            return new VertexWrapper<Vector3D, Vector3D>(_normals, swapYWithZ, Swap, Swap);
        }
        /// <returns>Normals with unity coordinates</returns>
        public System.Collections.Generic.IList<UnityEngine.Vector3> GetUnityNormals(bool swapYWithZ)
        {
            return new VertexWrapper<Vector3D, UnityEngine.Vector3>(_normals, swapYWithZ, ConvertAndSwap, ConvertAndSwap);
        }
        

        /// <summary>
        /// Returns the internal list itself, so callers that change it change the mesh colors.
        /// </summary>
        public IList<UnityEngine.Color32> GetColors()
        {
            return _colors;
        }

        /// <summary>
        /// Returns the internal list itself; changes made by the caller land in the mesh.
        /// </summary>
        public IList<Vector2D> GetUvs()
        {
            return _uvs;
        }
        #endregion
        /// <summary>
        /// Position and normal are mapped with different matrix calls (Transform and Rotate). One
        /// color is appended with them so the three lists grow together.
        /// </summary>
        public void VerticesAdd(Vector3D vertex, Vector3D normal, UnityEngine.Color32 color,Matrix4D m)
        {
            _vertices.Add(m.Transform(vertex));
            _normals.Add(m.Rotate(normal));
            _colors.Add(color);
        }
        /// <summary>
        /// Compares the transformed position with every stored vertex using Vector3D ==, so the
        /// lookup grows linearly with vertex count. On a match, the new normal and color are
        /// dropped and the existing index is returned. On a miss, the untransformed input goes to
        /// VerticesAdd, which applies the matrix itself, and the new last index is returned.
        /// </summary>
        public int VerticesGetOrAdd(Vector3D vertex, Vector3D normal, UnityEngine.Color32 color,Matrix4D m)
        {
            var v = m.Transform(vertex);
            var foundVertex = _vertices.FindIndex(x => x == v);
            if(foundVertex != -1) return foundVertex;
            VerticesAdd(vertex, normal, color, m);
            return _vertices.Count - 1;
        }
        /// <summary>
        /// Appends a uv instead of a color; the color list is not touched.
        /// </summary>
        public void VerticesAdd(Vector3D vertex, Vector3D normal, Vector2D uv, Matrix4D m)
        {
            _vertices.Add(m.Transform(vertex));
            _normals.Add(m.Rotate(normal));
            _uvs.Add(uv);
        }
        /// <summary>
        /// Appends neither a color nor a uv; any such lists must be filled separately to stay
        /// aligned.
        /// </summary>
        public void VerticesAdd(Vector3D vertex, Vector3D normal, Matrix4D m)
        {
            _vertices.Add(m.Transform(vertex));
            _normals.Add(m.Rotate(normal));
        }

        public void AddUv(Vector2D uv)
        {
            _uvs.Add(uv);
        }
        public void AddColor(UnityEngine.Color32 color)
        {
            _colors.Add(color);
        }
        /// <summary>
        /// Appends one triangle as three consecutive indices, which are not checked against the
        /// vertex count. Flags is not touched by this overload.
        /// </summary>
        public void TrianglesAdd(int a, int b, int c)
        {
            Triangles.Add(a);
            Triangles.Add(b);
            Triangles.Add(c);
        }
        #region ObjMakes
        /// <summary>
        /// Flat index list: each consecutive group of three entries is one triangle. The
        /// constructor may replace it with the caller's list.
        /// </summary>
        public readonly List<int> Triangles = new List<int>();
        /// <summary>
        /// One bool per triangle corner. Only the six-argument TrianglesAdd appends here, so it
        /// lines up with Triangles only when that overload is the one used.
        /// </summary>
        public readonly List<bool> Flags = new List<bool>();
        public void TrianglesAdd(int a, int b, int c, bool ea, bool eb, bool ec)
        {
            Triangles.Add(a);
            Triangles.Add(b);
            Triangles.Add(c);
            Flags.Add(ea);
            Flags.Add(eb);
            Flags.Add(ec);
        }
        #endregion
        /// <summary>
        /// Adjacency table rebuilt by Circles: each entry pairs a vertex position with the indices
        /// of the vertices that share a triangle with it. CheckFurtherVertices walks it by vertex
        /// index.
        /// </summary>
        private readonly List<KeyValuePair<Vector3D, List<int>>> _verticesWithGotos = new List<KeyValuePair<Vector3D, List<int>>>();
        
        /// <summary>
        /// An empty optional list is treated as absent, so it neither fails the count checks nor
        /// replaces the field's own empty list. Lists that are kept are stored by reference, so the
        /// mesh and the caller share them afterwards.
        /// </summary>
        public PseudoMesh(List<Vector3D> vertices, List<int> triangles, List<Vector3D> normals = null,
            List<UnityEngine.Color32> colors = null,List<Vector2D> uv = null)
        {
            if (normals != null && normals.Count == 0)
            {
                normals = null;
            }
            if (colors != null && colors.Count == 0)
            {
                colors = null;
            }
            if (uv != null && uv.Count == 0)
            {
                uv = null;
            }

            ValidateInput(vertices, triangles, normals, colors, uv);
            _vertices = vertices; // these lists can be huge, so no sense in copying them
            Triangles = triangles;
            if (colors != null)
            {
                _colors = colors;
            }

            if (normals != null)
            {
                _normals = normals;
            }

            if (uv != null)
            {
                _uvs = uv;
            }
        }

        /// <summary>
        /// Expands the single color into one entry per vertex; 4 vertices give four copies.
        /// vertices.Count is read before the main constructor runs, so a null vertex list throws
        /// here.
        /// </summary>
        public PseudoMesh(List<Vector3D> vertices, List<int> triangles, List<Vector3D> normals,UnityEngine.Color32 color) : this(vertices, triangles, normals, Enumerable.Repeat(color, vertices.Count).ToList())
        {
        }

        /// <summary>
        /// Rejects only null triangles and length mismatches; triangle indices are not
        /// range-checked. Each optional list must match vertices.Count exactly, so 8 vertices with
        /// 7 normals throws.
        /// </summary>
        private void ValidateInput(List<Vector3D> vertices, List<int> triangles, IReadOnlyCollection<Vector3D> normals, IReadOnlyCollection<UnityEngine.Color32> colors, IReadOnlyCollection<Vector2D> uv)
        {
            if (triangles == null)
            {
                throw new Exception("triangles are null");
            }
            if (normals != null && vertices.Count != normals.Count)
            {
                throw new Exception("vertices count doesn't match normals count");
            }
            if (colors != null && vertices.Count != colors.Count)
            {
                throw new Exception("vertices count doesn't match colors count");
            }
            if (uv != null && vertices.Count != uv.Count)
            {
                throw new Exception("vertices count doesn't match uv count");
            }
        }

        /// <summary>
        /// Empty mesh whose lists start empty; fill it with VerticesAdd and TrianglesAdd.
        /// </summary>
        public PseudoMesh()
        {
        }

        /// <summary>
        /// Overwrites existing entries only, so a mesh with no colors stays without colors.
        /// </summary>
        public void ChangeColors(UnityEngine.Color32 newColor)
        {
            for (var i = 0; i < _colors.Count; i++)
            {
                _colors[i] = newColor;
            }
        }

        #region Conversions
        /// <summary>
        /// Applies the swap in double precision first, then converts to Unity's float vector.
        /// </summary>
        private static UnityEngine.Vector3 ConvertAndSwap(Vector3D vector, bool swapYWithZ)
        {
            return Swap(vector, swapYWithZ).ToVector3();
        }

        /// <summary>
        /// Widens the Unity vector to doubles, then applies the same swap used for reading.
        /// </summary>
        private static Vector3D ConvertAndSwap(UnityEngine.Vector3 vector, bool swapYWithZ)
        {
            return Swap(new Vector3D(vector.x, vector.y, vector.z), swapYWithZ);
        }
        /// <summary>
        /// Passes the vector through unchanged when swapYWithZ is false; otherwise it returns
        /// ToEngineeringCoordinates of the vector.
        /// </summary>
        private static Vector3D Swap(Vector3D vector, bool swapYWithZ)
        {
            if (swapYWithZ)
            {
                return vector.ToEngineeringCoordinates();
            }
            return vector;
        }
        #endregion


        /// <summary>
        /// Normalizes every normal, then adds up the Vector3D product of every pair. Each pair's
        /// product is flipped when it points more than 90 degrees away from the running sum, so
        /// contributions facing opposite ways add up instead of cancelling. The work grows with the
        /// square of the normal count: 100 normals give 4950 pairs. With fewer than two normals no
        /// pair is added, and the default vector is normalized as it is.
        /// </summary>
        public Vector3D GuessedMainDirection()
        {
            var mainDirection = default(Vector3D);

            var normalsList = new List<Vector3D>(_normals.Count);
            for (var i = 0; i < _normals.Count; i++)
            {
                var normal = _normals[i].Normalized;
                normalsList.Add(normal);
            }

            // Converted to radians to compare with AngleTo.
            var straightAngle = Helper.ToRad(90);
            for (var i = 0; i < _normals.Count - 1; i++)
            {
                for (var j = i + 1; j < _normals.Count; j++)
                {
                    var partialMainDirection = normalsList[i] * normalsList[j];
                    mainDirection += mainDirection.AngleTo(partialMainDirection) > straightAngle
                        ? -partialMainDirection
                        : partialMainDirection;
                }
            }

            return mainDirection.Normalized;
        }

        /// <summary>
        /// Applies the inverse of the rotation matrix to every vertex and normal, then zeroes X,
        /// flattening both onto the YZ plane. The result keeps vertices and normals in the same
        /// order but has no triangles. GuessedCircle pairs the two lists by index.
        /// </summary>
        private PseudoMesh ProjectMeshToYz(Vector3D rotation)
        {
            var matrix = new Matrix4D(rotation, default).Inverse;

            return new PseudoMesh(_vertices.Select(v => matrix.Transform(v)).Select(v=>new Vector3D(0,v.Y,v.Z)).ToList(),
                new List<int>(),
                _normals.Select(v => matrix.Transform(v)).Select(v => new Vector3D(0, v.Y, v.Z)).ToList(), null);
        }


        /// <summary>
        /// Guesses a circle axis, flattens the mesh across it and turns each vertex's in-plane
        /// normal into a 2D line. Pairwise intersections of the distinct lines vote for the center,
        /// taking the median of each coordinate. The radius is the median distance from the
        /// flattened vertices to that center. Returns null when no intersection was collected;
        /// otherwise the center is moved along the axis to the point nearest clickPoint.
        /// </summary>
        public Circle3D GuessedCircle(Vector3D clickPoint)
        {
            var mainDirection = GuessedMainDirection();
            var normalRotation = mainDirection.NormalToRotation();
            var projection = ProjectMeshToYz(normalRotation);
            
            var projectedVertices = projection.GetVertices(false);
            var projectedNormals = projection.GetNormals(false);

            var points = new List<Vector2D>();
            var lines = new List<Line2D>();
            for (var i = 0; i < projectedVertices.Count; i++)
            {
                var vertex = projectedVertices[i];
                var vNormal = projectedNormals[i];
                // The 2D point uses the projected Y and Z, since X was zeroed by the projection.
                var v2 = new Vector2D(vertex.Y, vertex.Z);
                var v2Normal = new Vector2D(vNormal.Y, vNormal.Z);
                // A normal almost parallel to the axis projects to nearly nothing and cannot
                // define a direction, so that vertex adds no line.
                if (v2Normal.Magnitude <= 0.00001)
                {
                    continue;
                }
                var line2 = new Line2D(v2, v2 + v2Normal);
                lines.Add(line2);
            }
            // Duplicate lines are removed with Line2D equality so identical lines are not
            // intersected with each other.
            lines = lines.Distinct().ToList();
            for (var i = 0; i < lines.Count - 1; i++)
            {
                for (var j = i + 1; j < lines.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    var l1 = lines[i];
                    var l2 = lines[j];
                    if (l1 == null || l2 == null)
                    {
                        continue;
                    }
                    points.Add(l1.Intersect(l2));
                }
            }
            
            if (points.Count == 0)
            {
                return null;
            }
            // Repeated intersection points are collapsed before the medians so that they don't add
            // extra weight to one location.
            points = points.Distinct().ToList();

            // The 2D X and Y map back to the 3D Y and Z of the projection, so the center lies in
            // the X = 0 plane with the flattened vertices.
            var center = new Vector3D(0, Helper.Median(points.Select(v => v.X).ToList()),
                Helper.Median(points.Select(v => v.Y).ToList()));

            // The center and the vertices all have X = 0, so these are in-plane distances used as
            // radius samples.
            var distances = projectedVertices.Select(v => v.DistanceTo(center)).ToList();
            // Combines the axis rotation with a translation to the center; angles and translation
            // are then read back from the combined matrix.
            var matrix = new Matrix4D(normalRotation, default) * new Matrix4D(default, center);

            var detectedCircle = new Circle3D(Helper.Median(distances), matrix.Angles(),matrix.Translation());
            // The axis runs through the detected center along the circle normal. The final circle
            // keeps radius and rotation but sits at the axial position nearest clickPoint.
            var axis = new Line3D(detectedCircle.Translation, detectedCircle.Translation + detectedCircle.Normal);

            return new Circle3D(detectedCircle.Radius, detectedCircle.Rotation, axis.ClosestPointOnLine(clickPoint));
        }

        /// <summary>
        /// IList adapter that holds no data of its own. Reads convert stored values with
        /// _convertFunction. Setting, Contains and IndexOf convert their argument with the inverse
        /// function and act on the stored list, so they find a match only when that conversion
        /// yields a stored value. Add, Insert, Clear and Remove throw NotSupportedException, while
        /// RemoveAt deletes from the backing list.
        /// </summary>
        private class VertexWrapper<TStored, TReturned> : IList<TReturned>
        {
            public delegate TReturned ConvertAndSwap(TStored vector, bool swapYWithZ);
            public delegate TStored ConvertAndSwapInverse(TReturned vector, bool swapYWithZ);
            
            private readonly IList<TStored> _vectorList;
            private readonly bool _swapYWithZ;
            private readonly ConvertAndSwap _convertFunction;
            private readonly ConvertAndSwapInverse _convertInverseFunction;

            public VertexWrapper(IList<TStored> vectorList, bool swapYWithZ, ConvertAndSwap convertFunction,
                ConvertAndSwapInverse convertInverseFunction)
            {
                _vectorList = vectorList;
                _swapYWithZ = swapYWithZ;
                _convertFunction = convertFunction;
                _convertInverseFunction = convertInverseFunction;
            }

            public TReturned this[int index]
            {
                get => _convertFunction(_vectorList[index], _swapYWithZ);
                set => _vectorList[index] = _convertInverseFunction(value, _swapYWithZ);
            }

            public int Count => _vectorList.Count;
            public bool IsReadOnly => false;

            public void Add(TReturned item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(TReturned item)
            {
                return _vectorList.Contains(_convertInverseFunction(item, _swapYWithZ));
            }

            /// <summary>
            /// The destination needs room for Count elements starting at arrayIndex; otherwise the
            /// array indexer throws after some elements have been written.
            /// </summary>
            public void CopyTo(TReturned[] array, int arrayIndex)
            {
                var length = _vectorList.Count;
                for (var i = 0; i < length; i++)
                {
                    array[i + arrayIndex] = _convertFunction(_vectorList[i], _swapYWithZ);
                }
            }

            /// <summary>
            /// Converts lazily, one element per step of the enumeration.
            /// </summary>
            public IEnumerator<TReturned> GetEnumerator()
            {
                foreach (var vector in _vectorList)
                {
                    yield return _convertFunction(vector, _swapYWithZ);
                }
            }

            public int IndexOf(TReturned item)
            {
                return _vectorList.IndexOf(_convertInverseFunction(item, _swapYWithZ));
            }

            public void Insert(int index, TReturned item)
            {
                throw new NotSupportedException();
            }

            public bool Remove(TReturned item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                _vectorList.RemoveAt(index);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
        
        
        /// <summary>
        /// Starts from a copy of the positions but shares the Triangles, color and uv lists of this
        /// mesh; these are only read, never changed. For each plane, every triangle keeps its part
        /// on the inner side: with three corners in, it is kept; with two in, the remaining quad
        /// becomes two triangles; with one in, a smaller triangle remains; with none in, it is
        /// dropped. The output of each plane is the input to the next. Output triangles never share
        /// vertices, and normals are rebuilt at the end.
        /// </summary>
        public PseudoMesh Clip(BoundsD clipBounds)
        {
            var sm = new SubMesh
            {
                Vertices = this.GetVertices(false).ToList(),
                Triangles = this.Triangles,
                Colors = this.GetColors(),
                Uvs = this.GetUvs()
            };
            foreach (var plane in clipBounds.Planes())
            {
                var sm2 = new SubMesh();
                // Steps through the index list in groups of three; with 6 indices, i takes the
                // values 0 and 3.
                for (var i = 0; i < sm.Triangles.Count - 1; i += 3)
                {
                    var s1 = sm.GetSubTriangleVertex(i);
                    var s2 = sm.GetSubTriangleVertex(i + 1);
                    var s3 = sm.GetSubTriangleVertex(i + 2);

                    var l1 = new Line3D(s1.Vertex, s2.Vertex);
                    var l2 = new Line3D(s1.Vertex, s3.Vertex);
                    var l3 = new Line3D(s2.Vertex, s3.Vertex);

                    // Decides with plane.IsInner which side each corner lies on.
                    var in1 = plane.IsInner(s1.Vertex);
                    var in2 = plane.IsInner(s2.Vertex);
                    var in3 = plane.IsInner(s3.Vertex);
                    if (in1 && in2 && in3)
                    {
                        sm2.AddTriangle(s1, s2, s3);
                    }
                    else if(!in1 && in2 && in3)
                    {
                        
                        // Only corner 1 is outside, so edges 1-2 and 1-3 cross the plane. The quad
                        // s2, s3, cut 2, cut 1 is split into two triangles. A cut vertex takes its
                        // color from the outside corner and its uv from interpolation along the
                        // edge. If either intersection is not found, the triangle adds nothing for
                        // this plane.
                        if (plane.Intersect(l1, out var i1) && plane.Intersect(l2, out var i2))
                        {
                            sm2.AddTriangle(s2, s3, GetVertex(i1, s1, s2));
                            sm2.AddTriangle(s3, GetVertex(i2, s1, s3), GetVertex(i1, s1, s2));
                        }
                    }
                    else if (in1 && !in2 && in3)
                    {
                        
                        // Only corner 2 is outside: edges 1-2 and 2-3 are cut, and the kept quad
                        // is again split into two triangles.
                        if (plane.Intersect(l1, out var i1) && plane.Intersect(l3, out var i3))
                        {
                            sm2.AddTriangle(s1, GetVertex(i1, s2, s1), s3);
                            sm2.AddTriangle(s3, GetVertex(i1, s2, s1), GetVertex(i3, s2, s3));
                        }
                    }
                    else if (in1 && in2)
                    {
                        
                        // Reached with corners 1 and 2 inside and corner 3 outside, so edges 1-3
                        // and 2-3 are cut.
                        if (plane.Intersect(l2, out var i2) && plane.Intersect(l3, out var i3))
                        {
                            sm2.AddTriangle(s1, s2, GetVertex(i2, s3, s1));
                            sm2.AddTriangle(s2, GetVertex(i3, s3, s2), GetVertex(i2, s3, s1));
                        }
                    }
                    else if (in1)
                    {
                        
                        // Only corner 1 is inside: the triangle shrinks to corner 1 and the two
                        // cuts on its edges.
                        if (plane.Intersect(l1, out var i1) && plane.Intersect(l2, out var i2))
                        {
                            sm2.AddTriangle(s1, GetVertex(i1, s2, s1), GetVertex(i2, s3, s1));
                        }
                    }
                    else if (in2)
                    {
                        
                        // Only corner 2 is inside; it keeps corner 2 plus the cuts on edges 2-3
                        // and 1-2.
                        if (plane.Intersect(l1, out var i1) && plane.Intersect(l3, out var i3))
                        {
                            sm2.AddTriangle(s2, GetVertex(i3, s3, s2), GetVertex(i1, s1, s2));
                        }
                    }
                    else 
                        
                        if (in3 && plane.Intersect(l2, out var i2) && plane.Intersect(l3, out var i3))
                        {
                            // Reached only when corner 3 alone is inside. When all three corners
                            // are outside, the in3 test fails and the triangle is dropped.
                            sm2.AddTriangle(s3, GetVertex(i2, s1, s3), GetVertex(i3, s2, s3));
                        }
                }

                
                // The clipped result replaces the working mesh so the next plane cuts what this
                // plane kept.
                sm.Vertices = sm2.Vertices;
                sm.Triangles = sm2.Triangles;
                sm.Uvs = sm2.Uvs;
                sm.Colors = sm2.Colors;
            }
            // Copies the final lists, passing colors and uvs only when non-empty. Normals are
            // passed as null, so CalculateNormals starts from zero vectors.
            var mesh = new PseudoMesh(new List<Vector3D>(sm.Vertices), new List<int>(sm.Triangles), null,
                sm.HasColors ? sm.Colors.ToList() : null, sm.HasUvs ? sm.Uvs.ToList() : null);
            mesh.CalculateNormals();

            return mesh;
        }

        /// <summary>
        /// v0 gives the color and acts as the outside end of the edge; v1 is the inside end. The uv
        /// is interpolated between the two.
        /// </summary>
        private SubTriangleVertex GetVertex(Vector3D vi, SubTriangleVertex v0, SubTriangleVertex v1)
        {
            return new SubTriangleVertex
            {
                Vertex = vi, 
                Color = v0.Color, 
                Uv = CalculateClippingUv(v1,v0,vi)
            };
        }

        /// <summary>
        /// by is the fraction of the edge measured from the outside corner to the cut. With outside
        /// at distance 0, inside at 10 and the cut at 4, by is 0.4 and the uv is 0.6 × outside uv +
        /// 0.4 × inside uv. Returns null when either end has no uv.
        /// </summary>
        private Vector2D? CalculateClippingUv(SubTriangleVertex inside, SubTriangleVertex outside, Vector3D intersectedVertex)
        {
            double LerpLinear(double firstFloat, double secondFloat, double by)
            {
                return firstFloat * (1f - by) + secondFloat * by;
            }
            if (!inside.Uv.HasValue || !outside.Uv.HasValue)
            {
                return null;
            }
            var by = outside.Vertex.DistanceTo(intersectedVertex)/inside.Vertex.DistanceTo(outside.Vertex); // this is linear, but z-compensated lerp doesn't look natural, cause textures are flat
            return new Vector2D(LerpLinear(outside.Uv.Value.X, inside.Uv.Value.X, by), LerpLinear(outside.Uv.Value.Y, inside.Uv.Value.Y, by));
        }

        /// <summary>
        /// One triangle corner; a null Uv or Color means the source mesh had none.
        /// </summary>
        private struct SubTriangleVertex
        {
            public Vector3D Vertex;
            public System.Nullable<Vector2D> Uv;
            public System.Nullable<UnityEngine.Color32> Color;
        }
        /// <summary>
        /// Unindexed triangle list: every AddTriangle appends three new vertices, so Triangles is
        /// just 0, 1, 2, 3, …. Colors and uvs are appended only when all three corners have them.
        /// </summary>
        private class SubMesh
        {
            public List<Vector3D> Vertices = new List<Vector3D>();
            public List<int> Triangles = new List<int>();
            /// <summary>
            /// An empty list counts as absent, so GetSubTriangleVertex never indexes into an empty
            /// list.
            /// </summary>
            public bool HasUvs => Uvs != null && Uvs.Count > 0;
            public bool HasColors => Colors != null && Colors.Count > 0;

            public IList<Vector2D> Uvs = new List<Vector2D>();
            public IList<UnityEngine.Color32> Colors = new List<UnityEngine.Color32>();
            public void AddTriangle(SubTriangleVertex a, SubTriangleVertex b, SubTriangleVertex c)
            {
                Vertices.Add(a.Vertex);
                Triangles.Add(Vertices.Count - 1);
                Vertices.Add(b.Vertex);
                Triangles.Add(Vertices.Count - 1);
                Vertices.Add(c.Vertex);
                Triangles.Add(Vertices.Count - 1);
                if (a.Color.HasValue && b.Color.HasValue && c.Color.HasValue)
                {
                    Colors.Add(a.Color.Value);
                    Colors.Add(b.Color.Value);
                    Colors.Add(c.Color.Value);
                }

                if (a.Uv.HasValue && b.Uv.HasValue && c.Uv.HasValue)
                {
                    Uvs.Add(a.Uv.Value);
                    Uvs.Add(b.Uv.Value);
                    Uvs.Add(c.Uv.Value);
                }
            }

            /// <summary>
            /// index is a position in Triangles, not a vertex index. The vertex index read there is
            /// used for the position, the color and the uv.
            /// </summary>
            public SubTriangleVertex GetSubTriangleVertex(int index)
            {
                var result = new SubTriangleVertex();
                result.Vertex = Vertices[Triangles[index]];
                result.Color = HasColors ? Colors[Triangles[index]] : (System.Nullable<UnityEngine.Color32>)null;
                result.Uv = HasUvs ? Uvs[Triangles[index]] : (System.Nullable<Vector2D>)null;
                return result;
            }
        }

        /// <summary>
        /// When the mesh has no normals, one zero vector per vertex is added first so the normal
        /// list is as long as the vertex list. The stored lists are then passed to
        /// NormalsCalculator.
        /// </summary>
        public void CalculateNormals()
        {
            if (_normals.Count == 0)
            {
                foreach (var _ in _vertices)
                {
                    _normals.Add(new Vector3D());
                }
            }
            NormalsCalculator.CalculateNormals(_vertices, Triangles, _normals);
        }
        #region MainDirection
        /// <summary>
        /// Builds a string key for an edge direction so that an edge and its reverse share a key.
        /// The direction is normalized, then flipped so the first nonzero of X and Y is positive,
        /// and components are rounded to 5 places. (-1,-2,2) becomes (-0.33333,-0.66667,0.66667)
        /// and is flipped to match (1,2,-2). With withNorm, the rounded length is appended, so
        /// parallel edges of different length get different keys.
        /// </summary>
        private static string GetEdgeKey(Vector3D inputEdge, bool withNorm)
        {
            var normalizedEdge = inputEdge.Normalized;
            
            var signX = Math.Sign(normalizedEdge.X);
            if (signX == -1)
            {
                normalizedEdge = new Vector3D(-normalizedEdge.X, -normalizedEdge.Y, -normalizedEdge.Z);
            }
            else if (signX == 0)
            {
                var signY = Math.Sign(normalizedEdge.Y);
                if (signY == -1)
                {
                    normalizedEdge = new Vector3D(0, -normalizedEdge.Y, -normalizedEdge.Z);
                }
                else if (signY == 0)
                {
                    // X and Y are both zero, so edges along Z in either direction get the same
                    // key.
                    normalizedEdge = new Vector3D(0, 0, 1);
                }
            }

            return withNorm ? 
                Math.Round(normalizedEdge.X, 5) + " " +
                Math.Round(normalizedEdge.Y, 5) + " " +
                Math.Round(normalizedEdge.Z, 5) + " " +
                Math.Round(inputEdge.Magnitude, 5) :
                Math.Round(normalizedEdge.X, 5) + " " +
                Math.Round(normalizedEdge.Y, 5) + " " +
                Math.Round(normalizedEdge.Z, 5);
        }

        /// <summary>
        /// Groups edges by direction only (withNorm is false), keeping the original vectors in each
        /// group.
        /// </summary>
        private static void AddEdge(ref Dictionary<string,List<Vector3D>> edges, Vector3D edge)
        {
            var key = GetEdgeKey(edge, false);
            if (!edges.ContainsKey(key))
            {
                edges[key] = new List<Vector3D>();
            }

            edges[key].Add(edge);
        }

        #endregion


        /// <summary>
        /// Rounds corners to 3 places before taking differences so that nearly equal positions give
        /// equal edges. It then groups every triangle's three edges by direction and returns the
        /// first edge of the largest group. The result keeps that edge's length and sign and is not
        /// normalized. With no triangles, the zero vector is returned.
        /// </summary>
        public Vector3D MainDirection()
        {
            var vertices = GetVertices(false);
            var edges = new Dictionary<string, List<Vector3D>>();
            for (var i = 0; i < Triangles.Count; i += 3)
            {
                var v0 = vertices[Triangles[i]];
                v0 = new Vector3D(Math.Round(v0.X, 3),Math.Round(v0.Y, 3),Math.Round(v0.Z, 3));
                var v1 = vertices[Triangles[i + 1]];
                v1 = new Vector3D(Math.Round(v1.X, 3),Math.Round(v1.Y, 3),Math.Round(v1.Z, 3));
                var v2 = vertices[Triangles[i + 2]];
                v2 = new Vector3D(Math.Round(v2.X, 3),Math.Round(v2.Y, 3),Math.Round(v2.Z, 3));
                
                AddEdge(ref edges, v0 - v1);
                AddEdge(ref edges, v0 - v2);
                AddEdge(ref edges, v1 - v2);
            }

            var maxCount = -1;
            var result = new Vector3D();

            // Where runs lazily, so each group is tested against the maxCount left by the groups
            // before it. The last group to pass is therefore the one with the largest count, and
            // on ties the earliest such group is kept.
            foreach (var edge in edges.Where(edge => edge.Value.Count > maxCount))
            {
                result = edge.Value[0];
                maxCount = edge.Value.Count;
            }

            return result;
        }

        


        /// <summary>
        /// Depth-first walk. ariadne holds the path of vertex indices, and its last slot is
        /// overwritten with each candidate neighbor p. The walk continues only while each new turn
        /// keeps its normal within 0.01 of the reference normal and its angle within 0.1 of the
        /// reference angle. When p is the start vertex under those conditions, the path is a closed
        /// loop. If Circle3D.FromPoints accepts it with tolerance 0.01, a circle at the points'
        /// centroid is added, with its radius taken from the first vertex.
        /// </summary>
        private void CheckFurtherVertices(KeyValuePair<Vector3D, List<int>> point, ref List<int> ariadne,
            Vector3D normal,
            double angle)
        {
            foreach (var p in point.Value)
            {
                // Checked before the last slot is overwritten, so a p already on the path (the
                // start included) stops further recursion from p.
                var shouldGobackFlag = ariadne.Contains(p);
                ariadne.RemoveAt(ariadne.Count - 1);
                ariadne.Add(p);
                var nextPoint = _verticesWithGotos[p];

                // The last three path entries form the newest turn; Circles always provides at
                // least three.
                var p0 = _verticesWithGotos[ariadne[ariadne.Count - 3]].Key;
                var p1 = _verticesWithGotos[ariadne[ariadne.Count - 2]].Key;
                var p2 = _verticesWithGotos[ariadne[ariadne.Count - 1]].Key;
                var newNorm = (p1 - p0) * (p2 - p1);
                var newAngle = (p1 - p0).AngleTo(p2 - p1);
                const double maxNormalDeviation = 0.01;
                const double maxConnectAngleDeviation = 0.1;
                if (p == ariadne[0])
                {
                    shouldGobackFlag = true;
                    if ((normal.AngleTo(newNorm) < maxNormalDeviation) &&
                        (Math.Abs(angle - newAngle) < maxConnectAngleDeviation))
                    {
                        var vertices = new List<Vector3D>();
                        foreach (var t in ariadne)
                        {
                            vertices.Add(_verticesWithGotos[t].Key);
                        }

                        var center = Helper.GetCoG(vertices);
                        if (Circle3D.FromPoints(vertices, 0.01, true) != null)
                        {
                            _circles.Add(new Circle3D(center, normal, _verticesWithGotos[ariadne[0]].Key.DistanceTo(center)));
                        }
                    }
                }

                if (normal.AngleTo(newNorm) < maxNormalDeviation &&
                    Math.Abs(angle - newAngle) < maxConnectAngleDeviation && nextPoint.Value.Count > 0 &&
                    shouldGobackFlag == false)
                {
                    // A placeholder is pushed before recursing and popped after, so the path is
                    // back to its old length for the next sibling.
                    ariadne.Add(-1);
                    CheckFurtherVertices(nextPoint, ref ariadne, normal, angle);
                    ariadne.RemoveAt(ariadne.Count - 1);
                }
            }
        }
        /// <summary>
        /// Null until Circles runs, which resets it and fills it directly or through
        /// CheckFurtherVertices.
        /// </summary>
        internal List<Circle3D> _circles;
        /// <summary>
        /// Builds vertex adjacency from the triangles, then uses one of two searches and stores
        /// hits in _circles. Meshes over 1000 vertices use a hub test: a vertex with more than 5
        /// neighbors that are roughly equidistant, lie square to one normal and have their centroid
        /// at the vertex. Smaller meshes search for closed loops that keep turning by the same
        /// angle in the same plane.
        /// </summary>
        public void Circles()
        {
            const double maximumLengthDeviationPart = .1;
            var normalDeviationThreshold = 0.1;
            const double minimalConnect = 5;
            const double minimalMagnitude = 0.02;
            const double maximumCentralityDeviationPart = 0.005;
            const int maximumVerticesOfMesh = 1000;
            _circles = new List<Circle3D>();
            // C# doesn't have the weak_ptr, so we have to use indexes for that, which is not as pretty as it should be
            var vertices = this.GetVertices(false);
            // One entry per vertex index, listing its distinct neighbors; self-references from
            // degenerate triangles are skipped.
            var uniqueVerticesToIndexes = new Dictionary<int, List<int>>();
            for (var i = 0; i < vertices.Count; i++)
            {
                uniqueVerticesToIndexes[i] = new List<int>();
            }
            
            // Integer division ignores a trailing incomplete group of indices.
            for (var i = 0; i < this.Triangles.Count/3;i++)
            {
                // 1 2 3 4 5 6
                // 1 2 3, 4 5 6
                var i0 = this.Triangles[i * 3];
                var i1 = this.Triangles[i * 3 + 1];
                var i2 = this.Triangles[i * 3 + 2];
                if (i0 != i1 && !uniqueVerticesToIndexes[i0].Contains(i1))
                {
                    uniqueVerticesToIndexes[i0].Add(i1);
                }
                if (i0 != i2 && !uniqueVerticesToIndexes[i0].Contains(i2))
                {
                    uniqueVerticesToIndexes[i0].Add(i2);
                }
                if (i1 != i0 && !uniqueVerticesToIndexes[i1].Contains(i0))
                {
                    uniqueVerticesToIndexes[i1].Add(i0);
                }
                if (i1 != i2 && !uniqueVerticesToIndexes[i1].Contains(i2))
                {
                    uniqueVerticesToIndexes[i1].Add(i2);
                }
                if (i2 != i0 && !uniqueVerticesToIndexes[i2].Contains(i0))
                {
                    uniqueVerticesToIndexes[i2].Add(i0);
                }
                if (i2 != i1 && !uniqueVerticesToIndexes[i2].Contains(i1))
                {
                    uniqueVerticesToIndexes[i2].Add(i1);
                }
            }
            // Cleared so repeated calls rebuild the table. Entries are added in the dictionary's
            // enumeration order and later looked up by vertex index.
            _verticesWithGotos.Clear();
            foreach (var positionToIndex in uniqueVerticesToIndexes)
            {
                _verticesWithGotos.Add(new KeyValuePair<Vector3D, List<int>>(vertices[positionToIndex.Key], positionToIndex.Value));
            }

            if (vertices.Count > maximumVerticesOfMesh)
            {
                for (var counter = 0; counter <= _verticesWithGotos.Count - 1; counter++)
                {
                    var point = _verticesWithGotos[counter];
                    // Requires at least 6 neighbors, since minimalConnect is 5.
                    if (point.Value.Count <= minimalConnect)
                    {
                        continue;
                    }
                    var connectedPoints = new List<Vector3D>();
                    foreach (var p in point.Value)
                    {
                        connectedPoints.Add(vertices[p]);
                    }
                    var center = Helper.GetCoG(connectedPoints);
                
                    var connectedPointIndex = point.Value[0];
                    var firstDistance = _verticesWithGotos[connectedPointIndex].Key.DistanceTo(point.Key);
                    // Spokes shorter than 0.01 are not tested.
                    if (firstDistance > (minimalMagnitude / 2))
                    {
                        // Reference normal from the product of the first two spokes; every spoke
                        // must then be close to perpendicular to it.
                        var normal = (_verticesWithGotos[connectedPointIndex].Key - point.Key) *
                                     (_verticesWithGotos[point.Value[1]].Key - point.Key);
                        // for each of the connected vertices, their distance should be as close as possible. let's define PART_OF as allowed deviation
                        var isCircle = true;
                        foreach (var p in point.Value)
                        {
                            
                            var neighbourDistance = _verticesWithGotos[p].Key.DistanceTo(point.Key);
                            // Spoke lengths may differ by a ratio of at most 1.1: with a first
                            // spoke of 1.0, a neighbor at 1.12 rejects the hub while 1.05 passes.
                            if (Math.Max(firstDistance, neighbourDistance) / Math.Min(firstDistance, neighbourDistance) >
                                1+maximumLengthDeviationPart)
                            {
                                isCircle = false;
                                break;
                            }

                            // angle to the normal is 90 degrees
                            if (Math.Abs((_verticesWithGotos[p].Key - point.Key).AngleTo(normal) - Helper.ToRad(90)) >
                                normalDeviationThreshold)
                            {
                                isCircle = false;
                                break;
                            }
                        }
                        // The neighbors' centroid must be close to the hub; with a first spoke of
                        // 2, it must lie within 0.01.
                        if (isCircle && center.DistanceTo(point.Key) > maximumCentralityDeviationPart * firstDistance)
                        {
                            isCircle = false;
                        }
                        if (isCircle)
                        {
                            // Centered on the hub vertex, with the first spoke's length as radius.
                            _circles.Add(new Circle3D(point.Key, normal, firstDistance));
                        }
                    }
                }

                // Large meshes stop here, so the loop search below runs only up to 1000 vertices.
                return;
            }
            
            // For each start vertex with at least two neighbors, every two-step path start →
            // neighbor → next sets a reference normal and turn angle, and CheckFurtherVertices
            // extends the path from there.
            for (var counter = 0; counter <= _verticesWithGotos.Count - 1; counter++)
            {
                var currentPoint = _verticesWithGotos[counter];
                var ariadne = new List<int>();
                ariadne.Add(counter);
                if (currentPoint.Value.Count <= 1)
                {
                    continue;
                }

                ariadne.Add(-1);
                foreach (var connectedPointIndex in currentPoint.Value)
                {
                    // The placeholder slot is overwritten for each neighbor, so the path holds
                    // only the branch being tried.
                    ariadne[ariadne.Count - 1] = connectedPointIndex;
                    var nextPoint = _verticesWithGotos[connectedPointIndex];
                    if (nextPoint.Value.Count > 0)
                    {
                        ariadne.Add(-1);
                    }
                    foreach (var nextPointPartOffset in nextPoint.Value)
                    {
                        
                        ariadne[ariadne.Count - 1] = nextPointPartOffset;
                        var nextLengthPoint = _verticesWithGotos[nextPointPartOffset];
                        // Every later turn in the walk is compared with this first turn's normal
                        // and angle.
                        var normal = (nextPoint.Key - currentPoint.Key) * (nextLengthPoint.Key - nextPoint.Key);
                        var angle = (nextPoint.Key - currentPoint.Key).AngleTo(nextLengthPoint.Key - nextPoint.Key);
                        if (nextLengthPoint.Value.Count > 0)
                        {
                            ariadne.Add(-1);
                            CheckFurtherVertices(nextLengthPoint, ref ariadne, normal, angle);
                            ariadne.RemoveAt(ariadne.Count - 1);
                        }
                    }
                    if (nextPoint.Value.Count > 0)
                    {
                        ariadne.RemoveAt(ariadne.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one color per vertex to any colors already stored; ChangeColors is the method
        /// that overwrites existing ones.
        /// </summary>
        internal void SetColors(Color32 color)
        {
            // Divides each channel by 255 into a Unity Color, so r = 255 becomes 1.0. AddColor
            // takes a Color32, so the value is converted back through Unity's implicit conversion.
            var cColor = new UnityEngine.Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f);
            var totalCount = GetVertices(false).Count;
            for (var i = 0; i < totalCount; i++)
            {
                AddColor(cColor);
            }
        }
    }
}
