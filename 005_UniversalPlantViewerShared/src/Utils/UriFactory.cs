using System;

namespace UniversalPlantViewerShared.Utils
{
    /// <summary>
    /// Builds the parts of the web services' addresses.
    /// </summary>
    public static class UriFactory
    {
        /// <summary>
        /// Escapes the model so that it can stand as the value of the modelPath query parameter.
        /// </summary>
        public static string BuildWebServicesModelUri(string model)
        {
            return Uri.EscapeDataString(model);
        }
    }
}
