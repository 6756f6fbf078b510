using System.Collections.Generic;

namespace UniversalPlantViewerShared.ColorFiles
{
    /// <summary>
    /// SkippedCount counts lines that could not be processed and are absent from ColorDefinitions.
    /// </summary>
    public class ColorParserResult
    {
        /// <summary>
        /// The parsed color definitions
        /// </summary>
        public IList<ColorDefinition> ColorDefinitions;

        /// <summary>
        /// Number of color lines that could not be processed
        /// </summary>
        public int SkippedCount;

        /// <summary>
        /// Color definition groups
        /// </summary>
        public ICollection<string> Groups;

        public ColorParserResult(IList<ColorDefinition> colorDefinitions, int skippedCount, ICollection<string> groups)
        {
            ColorDefinitions = colorDefinitions;
            SkippedCount = skippedCount;
            Groups = groups;
        }
    }
}
