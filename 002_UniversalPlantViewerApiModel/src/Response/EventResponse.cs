/*
 * A base response whose ResultData carries a lifecycle name as text.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class EventResponse : BaseResponse
    {
        public Result ResultData;

        public class Result
        {
            public string LifeCycle { get; set; }
        }
    }
}
