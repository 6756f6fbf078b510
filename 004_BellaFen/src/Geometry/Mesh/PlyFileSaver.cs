/*
 * Writes a PseudoMesh as an ASCII Stanford PLY file. PlyString lazily yields the header lines,
 * then one line per vertex, then one line per triangle, and SaveToPly writes them to disk one by
 * one.
 */
using System.Globalization;
using System.IO;
using System.Text;
using BellaFen.Algebra;
using System.Collections.Generic;
using UnityEngine;


namespace BellaFen.Geometry.Mesh
{
    /// <summary>
    /// Format: Stanford Triangle Format
    /// </summary>
    public class PlyFileSaver
    {
        public static void SaveToPly(PseudoMesh pseudoMesh, string fileName, int roundBy = 6)
        {

            // The using block closes the file even when enumerating the lines throws.
            using (var file = new StreamWriter(fileName))
            {
                foreach (var str in PlyString(pseudoMesh))
                {
                    file.WriteLine(str);
                    
                }
                file.Flush();
            }
        }

        public static IEnumerable<string> PlyString(PseudoMesh pseudoMesh) {

            // Being an iterator, this method reads nothing from the mesh until enumeration begins.
            var vertices = pseudoMesh.GetVertices(false);
            var normals = pseudoMesh.GetNormals(false);
            var uvs = pseudoMesh.GetUvs();
            var colors = pseudoMesh.GetColors();

            // header
            yield return "ply";
            yield return "format ascii 1.0";
            yield return "element vertex " + vertices.Count;
            yield return "property float x";
            yield return "property float y";
            yield return "property float z";
            
            // Each optional property block here must match the data block below, which is written
            // under the same Count checks.
            if (normals.Count > 0)
            {
                yield return "property float nx";
                yield return "property float ny";
                yield return "property float nz";
            }
            if (uvs.Count > 0)
            {
                yield return "property float u";
                yield return "property float v";
            }
            if (colors.Count > 0)
            {
                yield return "property uchar red";
                yield return "property uchar green";
                yield return "property uchar blue";
                yield return "property uchar alpha";
            }

            // Three entries in Triangles make one face.
            yield return "element face " + (pseudoMesh.Triangles.Count / 3);
            yield return "property list uchar int vertex_indices";
            // An edge element is declared with zero count, so no edge lines follow.
            yield return "element edge 0";
            yield return "property int vertex1";
            yield return "property int vertex2";
            yield return "end_header";

            // data
            StringBuilder stringBuilder = new StringBuilder();

            // Normals, UVs and colours are indexed by the vertex index i, so each of them has to
            // be either empty or at least as long as vertices.
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector3D vertex = vertices[i];
                // A single builder is reused and reset before each line.
                stringBuilder.Length = 0;
                // "0.######" keeps up to six decimals and drops trailing zeros, and the invariant
                // culture always writes a period: 1.5 gives "1.5" and 2.0 gives "2".
                stringBuilder.Append(vertex.X.ToString("0.######", CultureInfo.InvariantCulture));
                stringBuilder.Append(" ");
                stringBuilder.Append(vertex.Y.ToString("0.######", CultureInfo.InvariantCulture));
                stringBuilder.Append(" ");
                stringBuilder.Append(vertex.Z.ToString("0.######", CultureInfo.InvariantCulture));

                if (normals.Count > 0)
                {
                    Vector3D normal = normals[i];
                    stringBuilder.Append(" ");
                    stringBuilder.Append(normal.X.ToString("0.######", CultureInfo.InvariantCulture));
                    stringBuilder.Append(" ");
                    stringBuilder.Append(normal.Y.ToString("0.######", CultureInfo.InvariantCulture));
                    stringBuilder.Append(" ");
                    stringBuilder.Append(normal.Z.ToString("0.######", CultureInfo.InvariantCulture));
                }
                if (uvs.Count > 0)
                {
                    Vector2D uv = uvs[i];
                    stringBuilder.Append(" ");
                    stringBuilder.Append(uv.X.ToString("0.######", CultureInfo.InvariantCulture));
                    stringBuilder.Append(" ");
                    stringBuilder.Append(uv.Y.ToString("0.######", CultureInfo.InvariantCulture));
                }
                if (colors.Count > 0)
                {
                    Color32 color = colors[i];
                    stringBuilder.Append(" ");
                    // The channels are cast to int so that they are written as numbers from 0 to
                    // 255, matching the uchar properties in the header.
                    stringBuilder.Append((int) color.r);
                    stringBuilder.Append(" ");
                    stringBuilder.Append((int)color.g);
                    stringBuilder.Append(" ");
                    stringBuilder.Append((int)color.b);
                    stringBuilder.Append(" ");
                    stringBuilder.Append((int)color.a);
                }

                yield return stringBuilder.ToString();
            }

            for (int i = 0; i <= pseudoMesh.Triangles.Count - 1; i += 3)
            {
                stringBuilder.Length = 0;
                // Each face line starts with its vertex count, 3, and then lists the three
                // indices, for example "3 0 1 2".
                stringBuilder.Append("3 ");
                stringBuilder.Append(pseudoMesh.Triangles[i]);
                stringBuilder.Append(" ");
                stringBuilder.Append(pseudoMesh.Triangles[i + 1]);
                stringBuilder.Append(" ");
                stringBuilder.Append(pseudoMesh.Triangles[i + 2]);
                yield return stringBuilder.ToString();
            }
        }
    }
}
