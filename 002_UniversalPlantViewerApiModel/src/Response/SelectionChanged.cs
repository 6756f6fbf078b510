/*
 * An event wrapper carrying the Guids of the objects in a selection change.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class SelectionChanged
    {
        public List<Guid> Objects { get; set; }
    }

    public class SelectionChangedEvent
    {
        public SelectionChanged SelectionChanged { get; set; }
    }
}
