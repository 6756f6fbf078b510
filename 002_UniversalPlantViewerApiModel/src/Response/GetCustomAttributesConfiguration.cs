/*
 * A reply holding a list of custom attribute definitions, reusing the Definition data contract
 * from the request side.
 */
using System.Collections.Generic;
using UniversalPlantViewerApi.Model.CustomAttributes;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetCustomAttributesConfiguration
    {
        public List<Definition> GetCustomAttributeConfiguration { get; set; }
    }
}
