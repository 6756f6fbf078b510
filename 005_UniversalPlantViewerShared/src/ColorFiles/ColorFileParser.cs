using System;
using System.Collections.Generic;
using UniversalPlantViewerShared.Utils;
using UnityEngine;

namespace UniversalPlantViewerShared.ColorFiles
{
    /// <summary>
    /// Base for colour file formats; subclasses supply Parse and use the shared colour and aspect
    /// helpers.
    /// </summary>
    public abstract class ColorFileParser
    {
        public abstract ColorParserResult Parse();

        /// <summary>
        /// See <see cref="ColorParser.TryParseColor(string,out UnityEngine.Color)"/>
        /// </summary>
        protected bool TryParseColor(string colorString, out Color color)
        {
            return ColorParser.TryParseColor(colorString, out color);
        }

        /// <summary>
        /// Parses aspect strings and string lists into proper aspect collections.
        /// </summary>
        /// <param name="aspectString">'<paramref name="aspectSeperator"/>' seperated list of aspect names. Can be null.</param>
        /// <param name="aspectSeperator">Any chars that act as seperators in the aspect string.</param>
        /// <param name="aspects">The resulting aspect list. Empty if no entries were parsed.</param>
        protected void ParseAspects(string aspectString, char[] aspectSeperator, out IList<string> aspects)
        {
            // Always yields a list, never null, so callers need no null check.
            aspects = new List<string>();
            if (aspectString != null)
            {
                // Empty entries are removed by the split and whitespace-only ones by the trim
                // check, so "a, ,b" gives "a" and "b".
                aspectString = aspectString.Trim();
                foreach (string aspect in aspectString.Split(aspectSeperator, StringSplitOptions.RemoveEmptyEntries))
                {
                    var trimmed = aspect.Trim();
                    if (!System.String.IsNullOrEmpty(trimmed))
                    {
                        aspects.Add(trimmed);
                    }
                }
            }
        }
    }
}
