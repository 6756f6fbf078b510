/*
 * A reply listing models, each with a URI string and lists of the attribute names and aspect names
 * it offers.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class ModelInfo
    {
        public string URI { get; set; }
        public List<string> AvailableAttributes { get; set; }
        public List<string> AvailableAspects { get; set; }
    }

    public class GetModelInfo
    {
        public List<ModelInfo> ModelInfo { get; set; }
    }
}
