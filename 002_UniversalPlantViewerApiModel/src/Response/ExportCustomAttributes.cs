/*
 * Reply shapes for a custom attribute export. The result wraps an object that holds a list of
 * Change entries, and each Change has the same fields as ChangeSetLine, written as properties.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class ExportCustomAttributesResult
    {
        public ExportCustomAttributes ExportCustomAttributes { get; set; }
    }
    
    public class ExportCustomAttributes
    {
        public List<Change> Changes { get; set; }
    }

    public class Change
    {
        public int Id { get; set; }
        public string SourceValue { get; set; }
        public string CustomValue { get; set; }
        public string User { get; set; }
        public string Timestamp { get; set; }
        public bool IsSessionChange { get; set; }
    }
}
