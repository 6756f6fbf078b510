/*
 * A reply to placing text, giving the four corners of the placed text as Vector3 fields.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class PlaceText
    {
        public Corners Corners { get; set; }
    }

    public class Corners
    {
        public Vector3 BottomLeft;
        public Vector3 BottomRight;
        public Vector3 TopRight;
        public Vector3 TopLeft;
    }
}
