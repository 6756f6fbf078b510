/*
 * A reply listing the Guids of the selected objects.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetSelectedObjects
    {
        public List<Guid> SelectedObjects { get; set; }
    }
}
