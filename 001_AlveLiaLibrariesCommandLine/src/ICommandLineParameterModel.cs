using System.Collections.Generic;

namespace AlveLia.Libraries.CommandLine
{
    /// <summary>
    /// Contains only information regarding allowed parameters, which can be used to validate(check) a COmmandLineParameters
    /// Use ICommandLineParameterParser to:
    ///  convert some input list of args to CommandLineParameters &lt;-&gt; (string) to get some resulting list of KeyValuePairs
    /// </summary>
    public interface ICommandLineParameterModel : IEnumerable<string>
    {
        /// <summary>
        /// A parameter is declared with an occurrence rule. The constructor relies on that rule to
        /// decide whether values may be expanded from list files.
        /// </summary>
        void AddParameter(string parameter, ParameterOccurrence parameterOccurence);

        void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText);

        void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText, IEnumerable<string> validValues);

        void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText,
            IEnumerable<string> validValues, IEnumerable<string> aliases, bool invisible);

        void RemoveParameter(string parameter);

        /// <summary>
        /// Maps alias keys to the declared parameter names. This runs before validation and after
        /// help detection.
        /// </summary>
        IList<KeyValuePair<string, string>> ResolveAliases(IList<KeyValuePair<string, string>> parameters);

        /// <summary>
        /// Validates the whole input "tree" structure
        /// and (whole!) tree consistency sampling into account
        /// one parameter value can trigger parameter validation results in another parameter validation
        /// errros will be returned in validationErrors
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="validationErrors"></param>
        /// <returns>true if no errors are found</returns>
        bool Validate(IList<KeyValuePair<string, string>> parameters, IList<string> validationErrors);

        string GetDescription();
        /// <summary>
        /// The constructor calls this for every name the model enumerates and reads Occurence from
        /// the result, so it must return non-null for every enumerated name.
        /// </summary>
        IParameterInfo GetParameterInfo(string parameter);
    }
}
