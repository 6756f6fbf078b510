using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UniversalPlantViewerShared.Utils;

namespace UniversalPlantViewerShared.SerializationContainer
{
    /// <summary>
    /// Holds one node of a state archive: JSON content, metadata, attached files, previews and
    /// named child containers, each child stored under its own "containers" folder.
    /// </summary>
    public class SerializationContainer
    {
        #region Constants

        /// <summary>
        /// Type names are never written into info.json, so the archive carries no .NET type names
        /// and the reader needs the concrete type.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            Formatting = Formatting.Indented
        };

        private const string _keyFilesFolder = "files";

        private const string _keyContainersFolder = "containers";

        private const string _keyContentFile = "content.json";

        private const string _keyInfoFile = "info.json";

        private const string _keyPreviewFolder = "previews";

        #endregion

        /// <summary>
        /// All child dependencies of this container
        /// </summary>
        public Dictionary<string, SerializationContainer> Dependencies { get; set; } = new Dictionary<string, SerializationContainer>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// All child file dependencies of this container
        /// </summary>
        public Dictionary<string, byte[]> FileDependencies { get; set; } = new Dictionary<string, byte[]>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// All preview files of this container
        /// </summary>
        public Dictionary<string, byte[]> PreviewFiles { get; set; } = new Dictionary<string, byte[]>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Metadata of this container
        /// </summary>
        public Metadata Info { get; set; }

        /// <summary>
        /// Content of this container
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Serializes the container into a stream
        /// </summary>
        public string Serialize(Stream outStream, Action preCloseCallback)
        {
            // The zip stream is created before the null checks; on a null stream or missing Info
            // or Content the method throws without closing it.
            ZipOutputStream zipStream = new ZipOutputStream(outStream);

            if (outStream == null) throw new ArgumentNullException(nameof(outStream));
            if (Info == null) throw new ArgumentNullException(nameof(Info));
            if (Content == null) throw new ArgumentNullException(nameof(Content));
            // The returned log text is built before writing so it reflects the state as passed in,
            // whether or not a callback later changes it.
            string logState = $"Storing state: {Environment.NewLine}{Info}{Environment.NewLine}{Content}";

            // Compression level 6 is a middle setting on SharpZipLib's 0 to 9 scale, trading speed
            // against size.
            zipStream.SetLevel(6);
            SerializeContainer(zipStream, this, "");
            // The callback runs after all entries are written but before Close, so it can still
            // act while the underlying stream is open.
            preCloseCallback?.Invoke();
            // Close finishes the zip central directory and also closes the output stream passed
            // in.
            zipStream.Close();
            return logState;
        }

        /// <summary>
        /// Write a container into a zip stream
        /// </summary>
        private static void SerializeContainer(ZipOutputStream zipStream, SerializationContainer container, string basePath)
        {
            // write the content and info files
            WriteFile(zipStream, Path.Combine(basePath, _keyContentFile), container.Content.GetBytes());
            // Content and info sit at the top of each container folder; Parse treats a container
            // without info.json at the root as invalid.
            WriteFile(zipStream, Path.Combine(basePath, _keyInfoFile), JsonConvert.SerializeObject(container.Info, _jsonSerializerSettings).GetBytes());

            // write additional files
            string filesPath = Path.Combine(basePath, _keyFilesFolder);
            // File keys may contain separators, so a key like "a/b.png" lands in a nested folder
            // under "files".
            foreach (KeyValuePair<string, byte[]> file in container.FileDependencies.EmptyIfNull())
            {
                WriteFile(zipStream, Path.Combine(filesPath, file.Key), file.Value);
            }

            // write preview files
            string previewPath = Path.Combine(basePath, _keyPreviewFolder);
            foreach (KeyValuePair<string, byte[]> file in container.PreviewFiles.EmptyIfNull())
            {
                WriteFile(zipStream, Path.Combine(previewPath, file.Key), file.Value);
            }

            // recursively serialize child containers
            string containerPath = Path.Combine(basePath, _keyContainersFolder);
            // Tracks names already used at this level only; siblings in different containers may
            // share a name.
            HashSet<string> dependencyNames = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, SerializationContainer> dependency in container.Dependencies.EmptyIfNull())
            {
                // Illegal characters become '_' before the uniqueness check, so "a:b" and "a?b"
                // collide and the second becomes "a_b(1)".
                string uniqueName = CreateUniqueName(FilterIllegalPathCharacters(dependency.Key), dependencyNames);
                SerializeContainer(zipStream, dependency.Value, Path.Combine(containerPath, uniqueName));
            }
        }

        /// <summary>
        /// Creates a unique name by appending numbers to the dependency name
        /// </summary>
        /// <param name="originalName"></param>
        /// <param name="dependencyNames"></param>
        /// <returns>The new dependency name</returns>
        private static string CreateUniqueName(string originalName, HashSet<string> dependencyNames)
        {
            // Counting starts at 1: "x", then "x(1)", "x(2)" and so on, compared
            // case-insensitively.
            int copyCount = 1;
            string name = originalName;
            while (dependencyNames.Contains(name))
            {
                name = $"{originalName}({copyCount++})";
            }

            dependencyNames.Add(name);
            return name;
        }

        /// <summary>
        /// Replaces every illegal character in a container path string with _
        /// </summary>
        /// <param name="name">original container path</param>
        /// <returns>valid path</returns>
        private static string FilterIllegalPathCharacters(string name)
        {
            StringBuilder builder = new StringBuilder(name);
            // Uses file-name rules rather than path rules, so separators are replaced too and a
            // key can never create extra folder levels.
            foreach (char illegalChar in Path.GetInvalidFileNameChars())
                builder.Replace(illegalChar, '_');
            return builder.ToString();
        }

        /// <summary>
        /// Write a file into a zip stream.
        /// </summary>
        /// <param name="zipStream">The zip output stream</param>
        /// <param name="name">The file path</param>
        /// <param name="content">The file bytes</param>
        private static void WriteFile(ZipOutputStream zipStream, string name, byte[] content)
        {
            // Note: Path separator characters need to be cleaned!
            // see: https://stackoverflow.com/questions/30115487/c-sharp-sharpziplib-adding-directories
            name = ZipEntry.CleanName(name);

            ZipEntry newEntry = new ZipEntry(name);
            // Setting Size up front lets the zip header record the length before the data is
            // written.
            newEntry.Size = content.Length;
            zipStream.PutNextEntry(newEntry);
            zipStream.Write(content, 0, content.Length);
            zipStream.CloseEntry();
        }

        /// <summary>
        /// Parse a zip archive stream into a serialization container
        /// </summary>
        /// <param name="stream">The container stream</param>
        /// <returns>The parsed container</returns>
        /// <exception cref="ArgumentException"></exception>
        public static SerializationContainer Parse(Stream stream)
        {
            // Child containers are gathered in a flat map keyed by container path and linked to
            // their parents after the scan.
            SerializationContainer root = new SerializationContainer();

            // see https://github.com/icsharpcode/SharpZipLib/issues/174
            ZipConstants.DefaultCodePage = 65001;
            ZipFile zipFile = null;

            try
            {
                // open zip file, and search for container entries
                zipFile = new ZipFile(stream);

                Dictionary<string, SerializationContainer> containers = new Dictionary<string, SerializationContainer>
                {
                    { "", root }
                };

                // the zip file sorts all files by file name
                // the container structure is created following the order of the entries
                // new containers are save in a global repository, and are associated to their father later on
                foreach (ZipEntry zipEntry in zipFile)
                {
                    // Splits the entry path at the last "containers" segment into the owning
                    // container path and the path inside it.
                    PathInfo pathInfo = GetPathInfo(zipEntry.Name);

                    // A container is created the first time any of its entries is seen, so entry
                    // order does not matter for creation.
                    if (!containers.TryGetValue(pathInfo.ContainerPath, out var container))
                    {
                        container = new SerializationContainer();
                        containers.Add(pathInfo.ContainerPath, container);
                    }

                    Stream treeInputStream = zipFile.GetInputStream(zipEntry);

                    // Entries whose inner path begins with "containers" are skipped; other unknown
                    // entries are ignored silently.
                    if (!pathInfo.InternalPath.StartsWith(_keyContainersFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        if (pathInfo.InternalPath.StartsWith(_keyFilesFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            string key = GetKey(pathInfo, _keyFilesFolder);
                            // Add throws on a duplicate key; keys compare case-insensitively, so
                            // "A.png" and "a.png" in one folder fail the parse.
                            container.FileDependencies.Add(key, treeInputStream.GetBytes());
                        }
                        else if (pathInfo.InternalPath.StartsWith(_keyPreviewFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            string key = GetKey(pathInfo, _keyPreviewFolder);
                            container.PreviewFiles.Add(key, treeInputStream.GetBytes());
                        }
                        else if (pathInfo.FileName.Equals(_keyContentFile, StringComparison.OrdinalIgnoreCase))
                        {
                            container.Content = treeInputStream.GetText();
                        }
                        else if (pathInfo.FileName.Equals(_keyInfoFile, StringComparison.OrdinalIgnoreCase))
                        {
                            container.Info = JsonConvert.DeserializeObject<Metadata>(treeInputStream.GetText());
                        }
                    }
                }

                // we ignore the root path when resolving the relation after the initial scan
                // this ignored the base folder of the _keyContainersFolder value
                foreach (var container in containers)
                {
                    // The empty key is the root, which has no parent.
                    if (container.Key != "")
                    {
                        // get semi-parent path info for this container
                        PathInfo pathInfo = GetPathInfo(container.Key);

                        // container path contains containers folder, which must not be used for dependency resolution
                        // cut away the last value of the container path
                        string parentPath = pathInfo.ContainerPath.Substring(0, pathInfo.ContainerPath.Length - _keyContainersFolder.Length);
                        
                        // this clean up the right or left path separator after removing the dependency container path
                        if (parentPath.Length > 0 && parentPath.LastIndexOf(Path.DirectorySeparatorChar) == parentPath.Length - 1)
                        {
                            // Drops the trailing separator so the path matches the parent's key; a
                            // direct root child yields "" and maps to the root.
                            parentPath = parentPath.Substring(0, parentPath.Length - 1);
                        }

                        // associate the child container, that was detected in the first iteration
                        // with their container, the must directly contain the child container within their container path by relation
                        containers[parentPath].Dependencies.Add(pathInfo.FileName, container.Value);
                    }
                }
            }
            finally
            {
                zipFile?.Close();
                // The input stream is always disposed, even when parsing fails, so callers must
                // not reuse it.
                stream.Dispose();
            }

            // Checked only for the root; child containers without info.json are kept with a null
            // Info.
            if (root.Info == null) 
                throw new ArgumentException("Invalid container format");

            return root;
        }

        /// <summary>
        /// Converts an encoded file path into a soft link
        /// </summary>
        /// <param name="pathInfo"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private static string GetKey(PathInfo pathInfo, string folderName)
        {
            // Removes the folder prefix and any leading separator, so "files\sub" with "x.png"
            // yields "sub\x.png", and "files" alone yields "x.png".
            string key = pathInfo.InternalPath.Substring(folderName.Length);
            if (key.IndexOf(Path.DirectorySeparatorChar) == 0) key = key.Substring(1);
            return Path.Combine(key, pathInfo.FileName);
        }

        /// <summary>
        /// Returns important sections of a entry path
        /// </summary>
        /// <param name="entryPath">The complete entry path</param>
        /// <returns>An info entry containing separate segments of the path</returns>
        public static PathInfo GetPathInfo(string entryPath)
        {
            // Path.GetDirectoryName returns null for a root-level or null path, handled below.
            string thePath = Path.GetDirectoryName(entryPath);
            string fileName = Path.GetFileName(entryPath) ?? "";

            // if container path is null, then file is located in root folder
            if (thePath == null)
            {
                thePath = "";
            }
            
            // build reversed path segment list from last to first segment
            var reversedSegments = thePath.Split(Path.DirectorySeparatorChar).Reverse().ToList();

            // Counts segments after the last "containers" folder plus one, which keeps the child
            // name inside ContainerPath; with no such folder it equals the segment count and
            // ContainerPath is "".
            int skipIndex = 0;
            foreach (var segment in reversedSegments)
            {
                // find index of the first containers segment
                if (segment.Equals(_keyContainersFolder, StringComparison.OrdinalIgnoreCase))
                {
                    skipIndex--;
                    break;
                }

                skipIndex++;
            }

            // reverse the list back to the correct order
            reversedSegments.Reverse();

            // return generated path info
            return new PathInfo
            {
                ContainerPath = string.Join(Path.DirectorySeparatorChar.ToString(), reversedSegments.Take(reversedSegments.Count - skipIndex).ToArray()),
                InternalPath = string.Join(Path.DirectorySeparatorChar.ToString(), reversedSegments.ToArray().Skip(reversedSegments.Count - skipIndex).ToArray()),
                FileName = fileName
            };
        }

        public class PathInfo
        {
            public string ContainerPath { get; set; }
            public string InternalPath { get; set; }
            public string FileName { get; set; }

            public override string ToString()
            {
                return $"ContainerPath: {ContainerPath} - InternalPath: {InternalPath} - FileName: {FileName}";
            }
        }
    }
}
