/*
 * Shared constants: the protocol identifier bytes that open each sent frame, and a timestamp
 * format string.
 */
using System.Text;

namespace UniversalPlantViewerApi
{
    public static class Constants
    {
        public static readonly byte[] ProtocolIdentifier = Encoding.UTF8.GetBytes("UPVAPI1\n");
        public static string ChangeSetTimeStampFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
