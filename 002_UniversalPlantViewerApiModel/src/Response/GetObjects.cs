/*
 * A reply listing object ids as Guid values under the Objects property.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjects
    {
        public List<Guid> Objects { get; set; }
    }
}
