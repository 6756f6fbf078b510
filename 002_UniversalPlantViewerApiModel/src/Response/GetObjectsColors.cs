/*
 * A reply mapping each object Guid to two string dictionaries, one for its current colours and one
 * for its default colours.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class ObjectColors
    {
        public Dictionary<string, string> Current;
        public Dictionary<string, string> Default;
    }

    public class GetObjectsColors
    {
        public Dictionary<Guid, ObjectColors> ObjectsColors { get; set; }
    }
}
