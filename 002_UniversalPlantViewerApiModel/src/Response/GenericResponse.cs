/*
 * A base response whose result is an untyped dictionary from strings to objects.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GenericResponse : BaseResponse
    {
        public Dictionary<string, object> ResultData { get; set; }
    }
}
