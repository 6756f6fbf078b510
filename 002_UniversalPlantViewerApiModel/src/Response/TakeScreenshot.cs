/*
 * A screenshot reply whose inner object holds the image as raw bytes.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class TakeScreenshot
    {
        public byte[] ImageData { get; set; }
    }

    public class TakeScreenshotResult
    {
        public TakeScreenshot TakeScreenshot { get; set; }
    }
}
