using System.Collections.Generic;
using UnityEngine;

namespace UniversalPlantViewerShared.ColorFiles
{
    /// <summary>
    /// Represents a single line entry of a color file. See definition
    /// for detailed information @ ./UniversalPlantViewer.wiki/color_files.md
    /// 
    /// POCO class
    /// </summary>
    public struct ColorDefinition
    {
        #region Color Attributes

            /// <summary>
            /// Color of the entry
            /// </summary>
            public Color32 Color;

            /// <summary>
            /// The aspect name this color should be applied to. Can be null.
            /// </summary>
            public IList<string> Aspects;

            /// <summary>
            /// A string with a valid polygone evaluator condition for this color.
            /// </summary>
            public string ConditionQuery;

            /// <summary>
            /// The name of the group (only group names are saved)
            /// </summary>
            public string GroupName;

            /// <summary>
            /// Custom line width modulation
            /// </summary>
            public float LineWidthFactor;
        
        #endregion

        #region Legend Attributes

            /// <summary>
            /// The text displayed in the legend
            /// </summary>
            public string LegendText;

            /// <summary>
            /// Should the legend display this configuration
            /// </summary>
            public bool LegendDisplay;

        #endregion

        /// <summary>
        /// A zero LineWidthFactor is the default; a null aspects list is kept as given.
        /// </summary>
        public ColorDefinition(Color32 color, IList<string> aspects, string conditionQuery, string groupName, float lineWidthFactor = 0f, string legendText="", bool legendDisplay = true)
        {
            Color = color;
            Aspects = aspects;
            ConditionQuery = conditionQuery;
            GroupName = groupName;
            LineWidthFactor = lineWidthFactor;
            LegendText = legendText;
            LegendDisplay = legendDisplay;
        }
    }
}
