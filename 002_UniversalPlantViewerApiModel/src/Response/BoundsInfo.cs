/*
 * A bounding box reply that holds six separate coordinate properties as well as Min, Center and
 * Max as Vector3 fields.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class BoundsInfo
    {
        public double LowX { get; set; }
        public double LowY { get; set; }
        public double LowZ { get; set; }
        public double HighX { get; set; }
        public double HighY { get; set; }
        public double HighZ { get; set; }
        public Vector3 Min;
        public Vector3 Center;
        public Vector3 Max;
    }
}
