/*
 * A reply mapping each object Guid to a BoundsInfo box.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsBoundingBox
    {
        public Dictionary<Guid, BoundsInfo> ObjectsBoundingBox { get; set; }
    }
}
