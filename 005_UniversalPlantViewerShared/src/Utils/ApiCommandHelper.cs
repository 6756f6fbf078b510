using System;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerShared.Utils
{
    /// <summary>
    /// Turns a launch link of the form upvapi://model?condition into an ApiCommand.
    /// </summary>
    public static class ApiCommandHelper
    {
        private const string ApiProtocol = "upvapi:";

        /// <summary>
        /// Removes a leading "upvapi:" (any case) and the slashes after it; other text, and null,
        /// come back unchanged.
        /// </summary>
        public static string StripAPIProtocol(string link)
        {
            if (link == null || !link.StartsWith(ApiProtocol, StringComparison.OrdinalIgnoreCase))
                return link;
            return link.Substring(ApiProtocol.Length).TrimStart('/');
        }

        /// <summary>
        /// Splits at the first '?': the model before it, the condition after it (empty when there
        /// is none), both unescaped as the link carries them percent-encoded.
        /// </summary>
        public static ApiCommand ParseQuery(string query)
        {
            int index = query.IndexOf('?');
            return new ApiCommand
            {
                Model = Uri.UnescapeDataString(index < 0 ? query : query.Substring(0, index)),
                Condition = index < 0 ? string.Empty : Uri.UnescapeDataString(query.Substring(index + 1))
            };
        }
    }
}
