using UniversalPlantViewerApi.Model.Response;

namespace UniversalPlantViewerApi.Model
{
    /// <summary>
    /// The viewer's reply to a command as the API client reads it: the members of
    /// <see cref="BaseResponse"/> (RequestId, ErrorCode, ErrorMessage) under the name the client uses.
    /// </summary>
    public class ResultObject : BaseResponse
    {
    }
}
