using System;
using System.Collections.Generic;
using System.Globalization;
using BellaFen.OpenGl;

namespace BellaFen.Geometry.Mesh
{
	/// <summary>
    /// Stanford Triangle Format
	/// </summary>
	public class PolygonFileFormat
	{
        private List<string> _edgeStrings = new List<string>();
        GlMesh _mesh;

        public PolygonFileFormat(GlMesh mesh)
        {
            this._mesh = mesh;
        }

        /// <summary>
        /// Rounds to four decimals with the invariant culture, so the decimal separator is always
        /// a period. The colour is always written as white.
        /// </summary>
        public string GetVertex(GlVertex vertex) 
        {
            return Math.Round(vertex.Position.X, 4).ToString(CultureInfo.InvariantCulture) + " " 
                   + Math.Round(vertex.Position.Y, 4).ToString(CultureInfo.InvariantCulture) + " "
                   + Math.Round(vertex.Position.Z, 4).ToString(CultureInfo.InvariantCulture) + " "
                   + Math.Round(vertex.Normal.X, 4).ToString(CultureInfo.InvariantCulture) + " "
                   + Math.Round(vertex.Normal.Y, 4).ToString(CultureInfo.InvariantCulture) + " "
                   + Math.Round(vertex.Normal.Z, 4).ToString(CultureInfo.InvariantCulture) + " 255 255 255";
        }

        public string GetTriangle(GlTriangle triangle)
        {
            return "3 " + triangle.A.Index.ToString() + " " + triangle.B.Index.ToString() + " " + triangle.C.Index.ToString();
        }

        public void SaveAs(string fileName)
        {
        }
    }
}
