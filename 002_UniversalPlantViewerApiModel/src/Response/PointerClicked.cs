/*
 * A pointer click event with the button name, integer X and Y values, and a nullable model
 * position that may be absent.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class PointerClickedEvent
    {
        public PointerClicked PointerClicked { get; set; }
    }

    public class PointerClicked
    {
        public string Button { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public Vector3? ModelPosition { get; set; }
    }
}
