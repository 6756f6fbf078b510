namespace UniversalPlantViewerApi.Model
{
    // Use an enum to avoid duplicate target Ids that could be overriden by newly defined targets.
    public enum ApiTarget
    {
        /// <summary>
        /// The numbers are sent on the wire; Intellipid is 10, leaving a gap after 1.
        /// </summary>
        Undefined = 0,
        ThreeD = 1,
        Intellipid = 10,
    }
}
