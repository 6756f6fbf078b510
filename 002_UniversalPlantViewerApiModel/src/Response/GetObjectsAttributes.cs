/*
 * A reply mapping each object Guid to a dictionary of its attribute names and values.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsAttributes
    {
        public Dictionary<Guid, Dictionary<string, string>> ObjectsAttributes { get; set; }
    }
}
