/*
 * A reply wrapping a LifeCycleState with three int properties: waiting for model selection, model
 * loading finished and custom attribute loading finished.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class LifeCycleState
    {
        public int WaitingForModelSelection { get; set; }
        public int ModelFinishedLoading { get; set; }
        public int CustomAttributesFinishedLoading { get; set; }
    }

    public class GetLifeCycleState
    {
        public LifeCycleState LifeCycleState { get; set; }
    }
}
