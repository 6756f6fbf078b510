/*
 * A response envelope with an error code, an error message and a request id. The generic subclass
 * adds a typed ResultData.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class ApiResponse
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public int RequestId { get; set; }
    }

    public class ApiResponse<T> : ApiResponse
    {
        public T ResultData { get; set; }
    }
}
