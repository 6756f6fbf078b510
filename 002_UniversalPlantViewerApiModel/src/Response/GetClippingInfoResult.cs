/*
 * A reply that returns a ClippingDescriptor under its Clipping property.
 */
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetClippingInfoResult
    {
        public ClippingDescriptor Clipping { get; set; }
    }
}
