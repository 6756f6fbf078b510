using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UniversalPlantViewerShared.Utils
{
    /// <summary>
    /// Text, stream and collection helpers used by the colour files and the state archive.
    /// </summary>
    public static class Extensions
    {
        private static readonly string[] _lineBreaks = { "\r\n", "\n", "\r" };

        /// <summary>
        /// Splits a text at CRLF, LF or CR; blank lines are kept.
        /// </summary>
        public static IEnumerable<string> SplitLines(this string text)
        {
            return text.Split(_lineBreaks, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The UTF-8 bytes of a text.
        /// </summary>
        public static byte[] GetBytes(this string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Reads a stream to its end.
        /// </summary>
        public static byte[] GetBytes(this Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Reads a stream to its end as UTF-8 text.
        /// </summary>
        public static string GetText(this Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The sequence itself, or an empty one for null.
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }
    }
}
