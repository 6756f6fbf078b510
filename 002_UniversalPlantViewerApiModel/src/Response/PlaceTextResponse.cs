/*
 * A reply wrapping a PlaceText result under a property of the same name.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class PlaceTextResponse
    {
        public PlaceText PlaceText { get; set; }
    }
}
