// Stand-in for the Clipper 6 polygon clipper (Angus Johnson), of which the project holds only the
// enums (004_BellaFen/src/Geometry/Polygons/Clipper/Clipper.cs). Only the members Tesselator calls;
// the clipping itself is handed on to the Clipper2 package (Clipper2Lib.Clipper64).
using System.Collections.Generic;
using Clipper2Lib;

namespace BellaFen.Geometry.Polygons.Clipper
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }

    /// <summary>
    /// Collects subject and clip paths and runs one boolean operation over them. Clipper2 has one
    /// fill rule for both sets, so the subject's fill type is used.
    /// </summary>
    public class Clipper
    {
        private readonly Paths64 _subjects = new Paths64();
        private readonly Paths64 _clips = new Paths64();

        public Clipper(int initOptions = 0)
        {
        }

        public bool AddPath(List<IntPoint> pg, PolyType polyType, bool closed)
        {
            var path = new Path64(pg.Count);
            foreach (var p in pg) path.Add(new Point64(p.X, p.Y));
            (polyType == PolyType.ptSubject ? _subjects : _clips).Add(path);
            return pg.Count > 2;
        }

        public bool AddPaths(List<List<IntPoint>> ppg, PolyType polyType, bool closed)
        {
            var result = false;
            foreach (var pg in ppg) result |= AddPath(pg, polyType, closed);
            return result;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            var clipper = new Clipper64();
            clipper.AddSubject(_subjects);
            clipper.AddClip(_clips);
            var result = new Paths64();
            var succeeded = clipper.Execute((Clipper2Lib.ClipType)((int)clipType + 1), (FillRule)(int)subjFillType, result);
            solution.Clear();
            foreach (var path in result)
            {
                var pg = new List<IntPoint>(path.Count);
                foreach (var p in path) pg.Add(new IntPoint { X = p.X, Y = p.Y });
                solution.Add(pg);
            }

            return succeeded;
        }
    }
}
