/*
 * Loads small ASCII PLY files written to temp files, checks that vertex lines are read by their
 * token count, checks that saving writes the same lines as PlyString, and cuts a mesh by boxes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using UnityEngine;
using Xunit;

namespace BellaFen.Mesh.Tests
{
    public class PlyAndCutterTests
    {
        private static PseudoMesh Load(params string[] body)
        {
            // Load writes a minimal header with three vertices and no property lines, then the
            // given body; the finally deletes the temp file even when loading throws.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "ply", "format ascii 1.0", "element vertex 3", "end_header" }.Concat(body));
                return PlyFileLoader.LoadFromPly(file, new Vector3D(1, 2, 3));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void G1_LoadsPlyWithNormalsAndColours()
        {
            // Nine tokens per vertex line give position, normal and colour; the last line is one
            // triangle on vertices 0, 1 and 2.
            var mesh = Load("0 0 0 0 0 1 255 0 0", "1 0 0 0 0 1 255 0 0", "0 1.5 0 0 0 1 255 0 0", "", "3 0 1 2");
            Assert.Equal(new Vector3D(1, 2, 3), mesh.Origin);
            // With false, vertices come back as written and are not moved by the origin (1, 2, 3).
            Assert.Equal(new Vector3D(0, 1.5, 0), mesh.GetVertices(false)[2]);
            Assert.Equal(new Vector3D(0, 0, 1), mesh.GetNormals(false)[1]);
            Assert.Equal(255, mesh.GetColors()[0].r);
            Assert.Equal(new[] { 0, 1, 2 }, mesh.Triangles);
        }

        [Theory]
        [InlineData("", 3, 0, 0)]
        [InlineData(" 0 0 1 0.5 0.5", 3, 0, 3)]
        [InlineData(" 0 0 1 255 0 0 255", 3, 3, 0)]
        [InlineData(" 255 0 0 255", 3, 3, 0)]
        [InlineData(" 1", 0, 0, 0)]
        [InlineData(" 0 0 1 0.5 0.5 255 0 0 255", 3, 3, 3)]
        public void PlyLinesAreReadByTokenCount(string suffix, int vertices, int colours, int uvs)
        {
            var mesh = Load("0 0 0" + suffix, "1 0 0" + suffix, "0 1 0" + suffix);
            Assert.Equal(vertices, mesh.GetVertices(false).Count);
            Assert.Equal(colours, mesh.GetColors().Count);
            Assert.Equal(uvs, mesh.GetUvs().Count);
        }

        [Fact]
        public void SaveToPlyWritesPlyStringToTheFile()
        {
            var cube = MeshJobTests.Cube(2);
            var file = Path.GetTempFileName();
            try
            {
                PlyFileSaver.SaveToPly(cube, file);
                Assert.Equal(PlyFileSaver.PlyString(cube), File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void G5_CutsTrianglesAtBoxBoundaries()
        {
            var cube = MeshJobTests.Cube(1);
            var outer = new List<BoundsD>();
            // The cut drops 5 of the 12 triangles (15 of 36 indices) and no kept triangle uses
            // vertex 7, while all 8 vertices stay; the empty list passed first holds one box
            // afterwards.
            var cut = MeshCutter.Cut(cube, outer, new List<BoundsD> { new BoundsD(new Vector3D(1, 1, 1), new Vector3D(0.5, 0.5, 0.5)) }, MeshCutter.CutterMode.DropByTouchedCorners);
            Assert.Equal(8, cut.GetVertices(false).Count);
            Assert.DoesNotContain(7, cut.Triangles);
            Assert.Equal(36 - 3 * 5, cut.Triangles.Count);
            Assert.Single(outer);

            var inside = MeshCutter.Cut(cube, new List<BoundsD> { new BoundsD(new Vector3D(0.5, 0.5, 0), new Vector3D(2, 2, 0.5)) }, new List<BoundsD>(), MeshCutter.CutterMode.DropByTouchedCorners);
            // Only two triangles on vertices 0 to 3 are kept; the indices are compared sorted, so
            // their order does not matter.
            Assert.Equal(new[] { 0, 2, 3, 0, 3, 1 }.OrderBy(i => i), inside.Triangles.OrderBy(i => i));
        }
    }
}
