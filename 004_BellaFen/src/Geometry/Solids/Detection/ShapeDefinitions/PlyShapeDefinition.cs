/*
 * Holds a 3D shape as a fixed triangle mesh and converts between that mesh and ply text. PlacePly
 * parses ply lines into a PseudoMesh by skipping everything up to end_header and choosing each
 * data line's layout from its token count. The constructor stores such a mesh, GetMesh hands it
 * out at any quality, and CommandString writes it back as a PlacePly command followed by ply
 * lines. Transform replaces the mesh with rotated and shifted vertices and normals. Requests for
 * circles, edges, handles, points, a path or a center throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BellaFen.Algebra;
using BellaFen;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System.Linq;
using BellaFen.Geometry.Solids;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Based on a collection of triangles.
    /// </summary>
    public class PlyShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Based on a collection of triangles
        /// </summary>
        public PseudoMesh TriangleMesh;

        /// <summary>
        /// Transform never writes these two properties; it bakes the rotation and shift straight
        /// into the mesh vertices instead.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Is 3D shape definition.
        /// </summary>
        public override Dimension Dimension => Dimension.ThreeD;

        /// <summary>
        /// Is ply based shape definition.
        /// </summary>
        public override ShapeType ShapeType => ShapeType.Ply;
        
        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCircles => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsEdges => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsHandles => false;
        
        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCornerPoints => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsMidPoints => false;

        /// <summary>
        /// Supported.
        /// </summary>
        public override bool SupportsMeshGeneration => true;

        /// <summary>
        /// Supported.
        /// </summary>
        public override bool SupportsBounds => true;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCenter => false;

        /// <summary>
        /// The mesh is stored as given, with no parsing or normal calculation, so it should already
        /// hold vertices, triangles and normals.
        /// </summary>
        public PlyShapeDefinition(int aspect, PseudoMesh triangleMesh)
        {
            Aspect = aspect;
            TriangleMesh = triangleMesh;
        }

        /// <summary>
        /// Returns the collider.
        /// </summary>
        public override Collider GetCollider()
        {
            return new PlyCollider(this);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            // SupportsCircles is false above, so callers that check the flag first never reach
            // this throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The given triangle mesh.
        /// </summary>
        /// <param name="quality">Disregarded. Triangle count is constant.</param>
        public override PseudoMesh GetMesh(int quality)
        {
            // Transform assigns a new mesh rather than editing this one, so a mesh returned before
            // a Transform keeps the old positions.
            return TriangleMesh;
        }

        /// <summary>
        /// No path.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Transform the shape definition.
        /// </summary>
        /// <param name="rotation">Body rotation.</param>
        /// <param name="translation">Body translation.</param>
        public override void Transform(Vector3D rotation, Vector3D translation)
        {
            // The matrix carries rotation only. The translation is added per vertex below so that
            // normals, which must not move, can reuse the same matrix.
            Matrix4D matrix = new Matrix4D(rotation, new Vector3D(0, 0, 0));
            IList<Vector3D> vertices = TriangleMesh.GetVertices(false);
            List<Vector3D> outVertices = new List<Vector3D>();
            foreach (Vector3D vec in vertices)
            {

                // Each vertex is rotated about the origin and then shifted, so the translation
                // itself is not rotated.
                outVertices.Add(matrix.Transform(vec) + translation);
            }
            // Triangle indices and colours are reused unchanged because outVertices keeps the
            // order of the source vertices. Normals are turned by the rotation only.
            TriangleMesh = new PseudoMesh(outVertices, TriangleMesh.Triangles, TriangleMesh.GetNormals(false).Select(matrix.Rotate).ToList(), TriangleMesh.GetColors().ToList(), null);
        }

        public static PseudoMesh PlacePly(string ply)
        {
            // Splitting on both CR and LF with empty entries removed means CRLF endings and blank
            // lines yield no empty lines for the parser.
            return PlacePly(ply.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static PseudoMesh PlacePly(IEnumerable<string> ply)
        {
            PseudoMesh mesh = new PseudoMesh();
            // Built from zero rotation and zero translation and passed to every VerticesAdd call,
            // so parsed coordinates go in as written.
            Matrix4D alignment = new Matrix4D(new Vector3D(0, 0, 0), new Vector3D(0, 0, 0));
            // Stays false until the end_header line is seen. Data lines are read only after that,
            // so the header's element and property lines are never taken as vertices.
            bool header = false;
            foreach (string line in ply)
            {
                // Tokens are split on single spaces, so a doubled space adds an empty token and
                // changes the count that selects the layout.
                var tokens = line.Split(' ');
                // Lines with one token, such as end_header or a lone count, are never parsed as
                // data.
                if (tokens.Length > 1)
                {
                    if (header)
                    {
                        //vertex = verticesCount * 12
                        if (tokens.Length == 12)
                        {
                            // Twelve tokens: position, normal, uv, then an RGBA colour, as PlyFileSaver
                            // writes them.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])),
                            new Vector3D(Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5])),
                            new Vector2D(Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7])), alignment);
                            // Dividing by 255 maps byte colours into the 0 to 1 range of Color,
                            // for example 255 gives 1 and 51 gives 0.2. The colour is added
                            // separately because this VerticesAdd overload takes a uv instead.
                            mesh.AddColor(new Color(Helper.ToFloat(tokens[8]) / 255, Helper.ToFloat(tokens[9]) / 255, Helper.ToFloat(tokens[10]) / 255, Helper.ToFloat(tokens[11]) / 255));
                        }
                        //vertex = verticesCount * 10
                        if (tokens.Length == 10)
                        {
                            // Ten tokens are read as position, normal and an RGBA colour.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])),
                            new Vector3D(Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5])),
                            new Color(Helper.ToFloat(tokens[6]) / 255, Helper.ToFloat(tokens[7]) / 255, Helper.ToFloat(tokens[8]) / 255, Helper.ToFloat(tokens[9]) / 255), alignment);
                        }
                        //vertex = verticesCount * 9
                        if (tokens.Length == 9)
                        {
                            // Nine tokens are read as position, normal and an RGB colour, with
                            // alpha left to the Color constructor.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])),
                            new Vector3D(Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5])),
                            new Color(Helper.ToFloat(tokens[6]) / 255, Helper.ToFloat(tokens[7]) / 255, Helper.ToFloat(tokens[8]) / 255), alignment);
                        }
                        //vertex = verticesCount * 8
                        if (tokens.Length == 8)
                        {
                            // Eight tokens are read as position, normal and uv, with no colour.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])),
                            new Vector3D(Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5])),
                            new Vector2D(Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7])), alignment);
                        }
                        //vertex = verticesCount * 7
                        if (tokens.Length == 7)
                        {
                            // Seven tokens: position and an RGBA colour, stored with a zero normal.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])), new Vector3D(),
                            new Color(Helper.ToFloat(tokens[3]) / 255, Helper.ToFloat(tokens[4]) / 255, Helper.ToFloat(tokens[5]) / 255, Helper.ToFloat(tokens[6]) / 255), alignment);
                        }
                        //vertex = verticesCount * 6
                        if (tokens.Length == 6)
                        {
                            // Six tokens are read as position and normal.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])),
                            new Vector3D(Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5])), alignment);
                        }
                        //vertex = verticesCount * 3
                        if (tokens.Length == 3)
                        {
                            // Three tokens are read as a position only, stored with a zero normal.
                            mesh.VerticesAdd(new Vector3D(Helper.ToDouble(tokens[0]), Helper.ToDouble(tokens[1]), Helper.ToDouble(tokens[2])), new Vector3D(), alignment);
                        }
                        //face = facesCount * 4
                        if (tokens.Length == 4)
                        {
                            // A four-token line is taken as a ply face: token 0 is the corner
                            // count and tokens 1 to 3 are the vertex indices. A vertex line of
                            // four tokens would be read the same way.
                            mesh.TrianglesAdd(Helper.ToInt(tokens[1]), Helper.ToInt(tokens[2]), Helper.ToInt(tokens[3]));
                        }
                    }
                }

                // The flag is set after the checks above, so the end_header line itself is never
                // parsed. Text without end_header gives an empty mesh.
                if (line == "end_header")
                {
                    header = true;
                }
            }

            // Normals come only from the file, or are zero; none are computed here.
            return mesh;
        }

        public override IEnumerable<string> CommandString() 
        {
            // The first line names PlacePly with the aspect, and the following lines are the mesh
            // as ply text, the form the string overload of PlacePly parses.
            yield return CommandString(Aspect, nameof(PlacePly));
            foreach (string s in PlyFileSaver.PlyString(TriangleMesh))
            {
                yield return s;
            }
        }

        /// <summary>
        /// The quality argument is ignored because the stored mesh does not change with it.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            // Triangles of a ply mesh are constant.
            return TriangleMesh.Triangles.Count;
        }

    }
}
