using System.Collections.Generic;
namespace AlveLia.Libraries.CommandLine
{

    /// <summary>
    /// Defains the possible frequency a command line parameter can occur.
    /// </summary>
    public enum ParameterOccurrence
    {
        ExactlyOnce,
        /// <summary>
        /// Together with Arbitrary, this marks a parameter whose ".lst" values are expanded into
        /// one value per line.
        /// </summary>
        AtLeastOnce,
        AtMostOnce,
        Arbitrary,
        /// <summary>
        /// May be given or left out: no count check, shown in brackets, sorted last, and ".lst"
        /// values are kept as given.
        /// </summary>
        Optional
    }
    /// <summary>
    /// Provides information about each parameter in the command line.
    /// </summary>
    public interface IParameterInfo
    {
        ParameterOccurrence Occurence { get; }

        string ExampleValue { get; }
        string HelpText { get; }
        IEnumerable<string> ValidValues { get; }
        IEnumerable<string> Aliases { get; }
        bool Visible { get; }
    }
}
