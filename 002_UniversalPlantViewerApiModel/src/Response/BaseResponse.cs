namespace UniversalPlantViewerApi.Model.Response
{
    /// <summary>
    /// Here RequestId is a long, unlike the int in ApiResponse.
    /// </summary>
    public class BaseResponse
    {
        public long RequestId { get; set; } // Defaults to 0 in .net
        public int ErrorCode { get; set; } // Defaults to 0 in .net
        public string ErrorMessage { get; set; }
    }
}
