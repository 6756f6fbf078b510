/*
 * A reply with project details: the conversion and expiration dates as UTC strings, the
 * application version as text, and the supported major version range as two ints.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class ProjectInfo 
    {
        public string ConversionDateUTC { get; set; }
        public string ExpirationDateUTC { get; set; }
        public string ApplicationVersion { get; set; }
        public int MinimumSupportedMajorVersion { get; set; }
        public int MaximumSupportedMajorVersion { get; set; }
    }

    public class GetProjectInfo
    {
        public ProjectInfo ProjectInfo { get; set; }
    }
}
