/*
 * Reply shapes for a file tree query. The nested classes wrap either a list of FilesTreeObject
 * items or a single one, and each item has a name, a long id and a type string.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class FilesTreeResponse
    {
        public class GetFilesTreeObjects
        {
            public List<FilesTreeObject> FilesTreeObjects { get; set; }
        }

        public class GetFilesTreeObject
        {
            public FilesTreeObject FilesTreeObject { get; set; }
        }
    }

    public class FilesTreeObject
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public string Type { get; set; }
    }
}
