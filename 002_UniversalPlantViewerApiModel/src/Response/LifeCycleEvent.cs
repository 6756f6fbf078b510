/*
 * An event giving a lifecycle name and the ApiTarget it came from.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class LifeCycleEvent
    {
        public string LifeCycle { get; set; }
        public ApiTarget Source { get; set; }
    }
}
