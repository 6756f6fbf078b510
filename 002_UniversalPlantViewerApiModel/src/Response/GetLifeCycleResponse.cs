/*
 * A base response whose ResultData nests a LifeCycleStates object. That object has three int
 * properties, one for each lifecycle stage, the same three that LifeCycleState has.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class GetLifeCycleResponse : BaseResponse
    {
        public Result ResultData;

        public class Result
        {
            public LifeCycleStates LifeCycleState { get; set; }


            public class LifeCycleStates
            {
                public int WaitingForModelSelection { get; set; }
                public int ModelFinishedLoading { get; set; }
                public int CustomAttributesFinishedLoading { get; set; }
            }
        }
    }
}
