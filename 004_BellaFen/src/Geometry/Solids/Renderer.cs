/*
 * Collects OpenGL-style drawing commands as text lines in OpenGlBuffer, one line per call, for a
 * caller to join and pass on. Callers bracket drawing with PushMatrix and PopMatrix, and with
 * Begin and WriteEnd. The class appends lines in call order and does not check that these pairs
 * balance. Numbers are formatted with the invariant culture, so the decimal point is '.' whatever
 * the machine's locale.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids
{
    public class Renderer
    {
        /// <summary>
        /// These are the primitive mode numbers passed to Begin, and they match OpenGL's values for
        /// strips, fans and separate triangles.
        /// </summary>
        public static int TriangleStrip = 5;
        public static int TriangleFan = 6;
        public static int Triangles = 4;

        /// <summary>
        /// This list is public and never cleared here, so one Renderer accumulates every command
        /// written to it.
        /// </summary>
        public List<string> OpenGlBuffer = new List<string>();
        private int _detailLevel;

        public int DetailLevel
        {
            get { return _detailLevel; }
        }

        public Renderer(int detailLevel)
        {
            _detailLevel = detailLevel;
        }

        public void Normal3(Vector3D vector)
        {
            // Normals are written unrounded, unlike vertices.
            OpenGlBuffer.Add("glNormal3f(" + vector.X.ToString(CultureInfo.InvariantCulture) + ", " + vector.Y.ToString(CultureInfo.InvariantCulture) + ", " + vector.Z.ToString(CultureInfo.InvariantCulture) + ")");
        }
        public void Normal3(double x, double y, double z)
        {
            OpenGlBuffer.Add("glNormal3f(" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ", " + z.ToString(CultureInfo.InvariantCulture) + ")");
        }
        public void Edge(int value)
        {
            // The integer is written as-is inside the command text.
            OpenGlBuffer.Add("glEdgeFlag(" + value + ")");
        }
        public void Begin(int mode)
        {
            OpenGlBuffer.Add("glBegin(" + mode + ")");
        }
        public void WriteEnd()
        {
            OpenGlBuffer.Add("glEnd()");
        }
        public void PushMatrix()
        {
            OpenGlBuffer.Add("glPushMatrix()");
        }
        public void PopMatrix()
        {
            OpenGlBuffer.Add("glPopMatrix()");
        }
        public void Vertex3(double x, double y, double z)
        {
            Vertex3(new Vector3D(x, y, z));
        }
        public void Vertex3(Vector3D vector)
        {
            // Vertices are rounded to three decimals, so 1.23456 is written as 1.235 and points
            // closer than that may produce identical text.
            OpenGlBuffer.Add("glVertex3f(" + Math.Round(vector.X, 3).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(vector.Y, 3).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(vector.Z, 3).ToString(CultureInfo.InvariantCulture) + ")");
        }
        public void MultiplyMatrix(Double[] matrix)
        {
            // matrix needs at least 16 entries, and each brace group takes every fourth entry
            // starting at 0, 1, 2 and 3.
            OpenGlBuffer.Add("glMultMatrixd( { " + matrix[0].ToString(CultureInfo.InvariantCulture) + ", " + matrix[4].ToString(CultureInfo.InvariantCulture) + ", " + matrix[8].ToString(CultureInfo.InvariantCulture) + ", " + matrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[1].ToString(CultureInfo.InvariantCulture) + ", " + matrix[5].ToString(CultureInfo.InvariantCulture) + ", " + matrix[9].ToString(CultureInfo.InvariantCulture) + ", " + matrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[2].ToString(CultureInfo.InvariantCulture) + ", " + matrix[6].ToString(CultureInfo.InvariantCulture) + ", " + matrix[10].ToString(CultureInfo.InvariantCulture) + ", " + matrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[3].ToString(CultureInfo.InvariantCulture) + ", " + matrix[7].ToString(CultureInfo.InvariantCulture) + ", " + matrix[11].ToString(CultureInfo.InvariantCulture) + ", " + matrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
        }
        public void MultiplyMatrix(Vector3D rotation, ref Vector3D translation)
        {
            // Rotation angles arrive in degrees and are converted to radians here; translation is
            // only read, not changed.
            var matrix = new Matrix4D(rotation.X * Math.PI / 180, rotation.Y * Math.PI / 180, rotation.Z * Math.PI / 180, translation.X, translation.Y, translation.Z);
            MultiplyMatrix(matrix.OpenGlMatrix);
        }
        public void Color(Color color)
        {
            // The first material line uses the full colour and the second uses 75% of it, with
            // alpha fixed at 1 in both. For example, R = 200 gives about 0.784 in the first line
            // and 0.588 in the second.
            OpenGlBuffer.Add(string.Format(CultureInfo.InvariantCulture, "glMaterialfv(1032,4608, {{ {0}, {1}, {2}, 1.000000 }} )", ((float)color.R) / 255, ((float)color.G) / 255, ((float)color.B) / 255));
            OpenGlBuffer.Add(string.Format(CultureInfo.InvariantCulture, "glMaterialfv(1032,4609, {{ {0}, {1}, {2}, 1.000000 }} )", 0.75 * ((double)color.R) / 255, 0.75 * ((double)color.G) / 255, 0.75 * ((double)color.B) / 255));
        }
    }
}
