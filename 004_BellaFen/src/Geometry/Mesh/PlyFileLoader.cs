/*
 * Reads a PLY text file as UTF-8, drops blank or whitespace-only lines, passes the rest to
 * PlyShapeDefinition.PlacePly, and sets the resulting mesh's Origin to the given point.
 */
using System.IO;
using System.Linq;
using System.Text;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Mesh
{
    public static class PlyFileLoader
    {
        public static PseudoMesh LoadFromPly(string fileName, Vector3D origin) {
            var lines = File.ReadAllLines(fileName, Encoding.UTF8).Where(x => !string.IsNullOrWhiteSpace(x));
            var mesh = PlyShapeDefinition.PlacePly(lines);
            mesh.Origin = origin;
            return mesh;
        }
    }
}
