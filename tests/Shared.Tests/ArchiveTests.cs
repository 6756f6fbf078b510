/*
 * Round-trips SerializationContainer archives through memory streams. The tests check content,
 * metadata, file and preview entries, nested child containers, how child names are renamed, and
 * that an archive lacking its info entry is rejected. The malformed archive is built directly with
 * SharpZipLib.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UniversalPlantViewerShared.SerializationContainer;
using UniversalPlantViewerShared.Utils;
using Xunit;
using Container = UniversalPlantViewerShared.SerializationContainer.SerializationContainer;

namespace Shared.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Parses a fresh stream over a copy of the written bytes, so reading starts at position
        /// zero and does not depend on the writer's stream.
        /// </summary>
        private static Container Reload(Container container)
        {
            var stream = new MemoryStream();
            container.Serialize(stream, null);
            return Container.Parse(new MemoryStream(stream.ToArray()));
        }

        [Fact]
        public void S4_ArchiveWithFilesPreviewsAndChildRoundTrips()
        {
            var child = new Container { Info = new Metadata(), Content = "{\"child\":true}" };
            child.FileDependencies["deep/x.bin"] = new byte[] { 4, 5 };
            var root = new Container { Info = new Metadata(), Content = "{\"name\":\"Ü-state\"}" };
            root.FileDependencies["a.txt"] = "hello".GetBytes();
            root.PreviewFiles["view.png"] = new byte[] { 1, 2, 3 };
            root.Dependencies["child"] = child;

            Container parsed = Reload(root);

            // Non-ASCII text in the content survives the round trip.
            Assert.Equal("{\"name\":\"Ü-state\"}", parsed.Content);
            Assert.NotNull(parsed.Info);
            Assert.Equal(System.Text.Encoding.UTF8.GetBytes("hello"), parsed.FileDependencies["a.txt"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, parsed.PreviewFiles["view.png"]);
            Container parsedChild = parsed.Dependencies.Single().Value;
            Assert.Equal("child", parsed.Dependencies.Single().Key);
            Assert.Equal("{\"child\":true}", parsedChild.Content);
            // A file key written with "/" comes back joined with the platform's path separator.
            Assert.Equal(new byte[] { 4, 5 }, parsedChild.FileDependencies[Path.Combine("deep", "x.bin")]);
            Assert.Empty(parsedChild.Dependencies);
        }

        [Fact]
        public void ChildNamesAreFilteredAndMadeUnique()
        {
            var root = new Container { Info = new Metadata(), Content = "" };
            root.Dependencies["a/b"] = new Container { Info = new Metadata(), Content = "1" };
            root.Dependencies["a_b"] = new Container { Info = new Metadata(), Content = "2" };

            Container parsed = Reload(root);

            // "a/b" is filtered to "a_b" and keeps it, so the existing "a_b" becomes "a_b(1)".
            // Ordering by length makes the check independent of dictionary order.
            Assert.Equal(new[] { "a_b:1", "a_b(1):2" }, parsed.Dependencies.Select(d => d.Key + ":" + d.Value.Content).OrderBy(s => s.Length));
        }

        [Fact]
        public void ArchiveWithoutInfoIsRejected()
        {
            var stream = new MemoryStream();
            // The archive holds only content.json and no metadata entry; disposing the
            // ZipOutputStream finishes it before its bytes are read.
            using (var zip = new ZipOutputStream(stream))
            {
                zip.PutNextEntry(new ZipEntry("content.json"));
                zip.Write(new byte[] { 0x7B, 0x7D }, 0, 2);
            }

            Assert.Throws<ArgumentException>(() => Container.Parse(new MemoryStream(stream.ToArray())));
        }
    }
}
