/*
 * A reply that maps string keys to drawing info: an identifier, plus flags that say whether the
 * drawing is open and whether it is focused.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class IntelliPidDrawingInfo 
    {
        public string Identifier { get; set; }
        public bool IsOpen { get; set; }
        public bool IsFocused { get; set; }
    }

    public class GetIntellipidDrawings
    {
        public Dictionary<string, IntelliPidDrawingInfo> GetIntelliPidDrawings { get; set; }
    }
}
