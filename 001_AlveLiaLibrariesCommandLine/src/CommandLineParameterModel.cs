/*
 * Holds the accepted switches, keyed by lowercase name, and uses them in three ways.
 * ResolveAliases maps alias keys of parsed key/value pairs to their main names. Validate checks
 * the pairs against occurrence rules, allowed values and unknown names. GetDescription builds the
 * usage and help text. The shorter AddParameter overloads funnel into the seven-argument one,
 * filling defaults of no valid values, no aliases and visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlveLia.Libraries.CommandLine
{
    public class CommandLineParameterModel : ICommandLineParameterModel, IEnumerable<string>
    {
        public static IEnumerable<string> HelpKeys { get { return CommandLineParamenterConstants.HelpParameters; } }

        public void AddParameter(string parameter, ParameterOccurrence parameterOccurence)
        {
            // Uses the parameter name as its help text, since help text may not be empty.
            AddParameter(parameter, parameterOccurence, "", parameter, null, null);
        }

        public void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText)
        {
            AddParameter(parameter, parameterOccurence, exampleValue, helpText, null);
        }

        public void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText, IEnumerable<string> validValues)
        {
            AddParameter(parameter, parameterOccurence, exampleValue, helpText, validValues, null);
        }

        public void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText, IEnumerable<string> validValues, IEnumerable<string> aliases)
        {
            AddParameter(parameter, parameterOccurence, exampleValue, helpText, validValues, aliases, true);
        }

        public void AddParameter(string parameter, ParameterOccurrence parameterOccurence, string exampleValue, string helpText, IEnumerable<string> validValues, IEnumerable<string> aliases, bool visible)
        {
            // Throws for an empty name or help text, and for "h" or "?" in any case; a name
            // already registered, compared after lowercasing, makes Dictionary.Add throw
            // ArgumentException.
            if (string.IsNullOrEmpty(parameter))
                throw new ArgumentNullException("Common.CommandLine.CommandLineParameterModel.Validate:parameter");
            if (string.IsNullOrEmpty(helpText))
                throw new ArgumentNullException("Common.CommandLine.CommandLineParameterModel.Validate:helpText");
            if (HelpKeys.Contains(parameter.ToLower()))
                throw new ArgumentException(string.Format("Parameter '{0}' reserved for help", parameter), "parameter");

            // Valid values are copied as given; aliases are lowercased before storing.
            var validValuesList = new List<string>();
            if (validValues != null)
                validValuesList.AddRange(validValues);

            var aliasList = new List<string>();
            if (aliases != null)
                aliasList.AddRange(aliases.Select(a => a.ToLower()));

            _modelElements.Add(parameter.ToLower(), new ParameterModel(parameterOccurence, exampleValue, helpText, validValuesList, aliasList, visible));
        }

        public void RemoveParameter(string parameter)
        {
            // Matches the key exactly, so the lowercase name must be passed; an unknown key is
            // ignored.
            _modelElements.Remove(parameter);
        }

        public IList<KeyValuePair<string, string>> ResolveAliases(IList<KeyValuePair<string, string>> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("Common.CommandLine.CommandLineParameterModel.Validate:parameters");

            // Alias lookup is case-insensitive; an alias declared twice, by one parameter or by
            // two, makes Add throw.
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var element in _modelElements)
                foreach (var alias in element.Value.Aliases)
                    aliases.Add(alias, element.Key);

            var result = new List<KeyValuePair<string, string>>();
            // Order is kept and non-alias keys pass through unchanged, e.g. with alias "i" for
            // "input", ("I","a.txt") becomes ("input","a.txt") while ("Out","b") stays as is.
            foreach (var parameter in parameters)
                if (aliases.ContainsKey(parameter.Key))
                    result.Add(new KeyValuePair<string, string>(aliases[parameter.Key], parameter.Value));
                else
                    result.Add(new KeyValuePair<string, string>(parameter.Key, parameter.Value));

            return result;
        }

        /// <summary>
        /// Appends messages to validationErrors and returns false if any rule fails; with an empty
        /// list every AtLeastOnce or ExactlyOnce switch fails, which is how Initialize checks a run
        /// without arguments.
        /// </summary>
        public bool Validate(IList<KeyValuePair<string, string>> parameters, IList<string> validationErrors)
        {
            if (parameters == null)
                throw new ArgumentNullException("Common.CommandLine.CommandLineParameterModel.Validate:parameters");
            if (validationErrors == null)
                throw new ArgumentNullException("Common.CommandLine.CommandLineParameterModel.Validate:validationErrors");

            bool result = true;

            foreach (KeyValuePair<string, ParameterModel> element in _modelElements)
            {
                // Counting ignores case: an ExactlyOnce "input" given as -input and -INPUT counts
                // 2 and fails; Arbitrary switches have no count rule.
                int elementCount = parameters.Count(x => string.Equals(x.Key, element.Key, StringComparison.OrdinalIgnoreCase));
                if (element.Value.Occurence == ParameterOccurrence.AtLeastOnce && elementCount < 1)
                {
                    result = false;
                    validationErrors.Add(string.Format("Parameter '{0}' must be defined at least once!", element.Key));
                }
                else if (element.Value.Occurence == ParameterOccurrence.AtMostOnce && elementCount > 1)
                {
                    result = false;
                    validationErrors.Add(string.Format("Parameter '{0}' must be defined at most once!", element.Key));
                }
                else if (element.Value.Occurence == ParameterOccurrence.ExactlyOnce && elementCount != 1)
                {
                    result = false; 
                    validationErrors.Add(string.Format("Parameter '{0}' must be defined exactly once!", element.Key));
                }

                // Every occurrence whose value is not in the list, ignoring case, adds its own
                // error.
                if (element.Value.ValidValues.Any()) 
                    foreach (var parameterValue in parameters.Where(x => x.Key.ToLower() == element.Key.ToLower()))
                        if (element.Value.ValidValues.ToList().FindIndex(p => p.ToLower() == parameterValue.Value.ToLower()) == -1)
                        {
                            result = false;
                            validationErrors.Add(string.Format("Value '{0}' is not valid for parameter '{1}'! Valid values are: '{2}'", parameterValue.Value, parameterValue.Key, GetStringList(element.Value.ValidValues)));
                        }
            }
               
            // Keys must already be main names, since aliases are not resolved here; an unknown key
            // repeated several times yields one error, as the same message is not added twice.
            foreach (KeyValuePair<string, string> parameter in parameters)
                if (_modelElements.Count(x => string.Equals(x.Key, parameter.Key, StringComparison.OrdinalIgnoreCase)) == 0)
                {
                    string error = string.Format("Parameter '{0}' is unknown", parameter.Key);
                    if (!validationErrors.Contains(error))
                    {
                        result = false;
                        validationErrors.Add(error);
                    }
                }

            return result;
        }

        /// <summary>
        /// Returns an empty string for an empty model; otherwise one usage line, a blank line, one
        /// detail line per visible switch and a closing newline. Hidden switches are still
        /// validated and are only left out here.
        /// </summary>
        public string GetDescription()
        {
            var builder = new StringBuilder();
            var helpBuilder = new StringBuilder().AppendLine();            
            var result = string.Empty;

            var orderedList = GetOrderedParameters();
            
            if (orderedList.Count > 0)
            {
                foreach (KeyValuePair<string, ParameterModel> element in orderedList)
                    if (element.Value.Visible)
                    {
                        string exampleValue = string.Empty;

                        if (!string.IsNullOrEmpty(element.Value.ExampleValue))
                            exampleValue = ":" + element.Value.ExampleValue;

                        // Required switches show bare, others in brackets: ExactlyOnce "input"
                        // with example "file.txt" gives " -input:file.txt", while the added log
                        // switch, with no example, gives " [-log]".
                        if (element.Value.Occurence == ParameterOccurrence.AtLeastOnce || element.Value.Occurence == ParameterOccurrence.ExactlyOnce)
                            builder.Append(string.Format(" -{0}{1}", element.Key, exampleValue));
                        else
                            builder.Append(string.Format(" [-{0}{1}]", element.Key, exampleValue));

                        string aliasesString = string.Empty;
                        if (element.Value.Aliases != null && element.Value.Aliases.Any())
                            aliasesString = "Aliases: " + GetStringList(element.Value.Aliases) + ", ";

                        string validValuesString = string.Empty;
                        if (element.Value.ValidValues != null && element.Value.ValidValues.Any())
                            validValuesString = "Valid Values: " + GetStringList(element.Value.ValidValues) + ", ";

                        // Example detail line: "     -input:file.txt (Occurence: ExactlyOnce; Help
                        // Text: Input file)", with the Aliases and Valid Values parts inserted
                        // before Help Text when present.
                        helpBuilder.AppendLine(string.Format("     -{0}{1} (Occurence: {2}; {3}{4}Help Text: {5})", element.Key, exampleValue, Enum.GetName(typeof(ParameterOccurrence), element.Value.Occurence), aliasesString, validValuesString, element.Value.HelpText));
                    }

                result = builder.AppendLine().Append(helpBuilder).AppendLine().ToString();
            }

            return result;
        }

        private List<KeyValuePair<string, ParameterModel>> GetOrderedParameters() {

            // OrderBy is stable, so switches keep the dictionary's enumeration order within each
            // occurrence group.
            return _modelElements
                .Select(model =>
                    new
                    {
                        number = GetOrderNumber(model.Value.Occurence),
                        model = model
                    })
                .OrderBy(x => x.number).Select(element => element.model).ToList();
        }

        private static string GetStringList(IEnumerable<string> values)
        {
            // Joins with ", ", e.g. {"a","b"} gives "a, b"; null or empty gives an empty string.
            if (values != null && values.Any())
                return values.Aggregate((s1, s2) => s1 + ", " + s2);
            else
                return "";
        }

        private static int GetOrderNumber(ParameterOccurrence occurence)
        {
            switch (occurence)
            {
                case ParameterOccurrence.ExactlyOnce:
                    return 0;
                case ParameterOccurrence.AtLeastOnce:
                    return 1;
                case ParameterOccurrence.AtMostOnce:
                    return 2;
                default:
                    // Arbitrary and any value not listed above sort last.
                    return 3;
            }
        }

        /// <summary>
        /// Enumerates the stored, lowercased switch names.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return _modelElements.Keys.GetEnumerator();
        }

        public System.Collections.IEnumerator GetGenericEnumerator()
        {
            return _modelElements.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetGenericEnumerator();
        }

        /// <summary>
        /// Read-only record of one switch; it holds the lists built in AddParameter.
        /// </summary>
        private class ParameterModel : IParameterInfo
        {
            public ParameterModel(ParameterOccurrence occurence, string exampleValue, string helpText, IEnumerable<string> validValues, IEnumerable<string> aliases, bool visible)
            {
                Occurence = occurence;
                ExampleValue = exampleValue;
                HelpText = helpText;
                ValidValues = validValues;
                Aliases = aliases;
                Visible = visible;
            }

            public ParameterOccurrence Occurence { get; private set; }

            public string ExampleValue { get; private set; }

            public string HelpText { get; private set; }

            public IEnumerable<string> ValidValues { get; private set; }

            public IEnumerable<string> Aliases { get; private set; }

            public bool Visible { get; private set; }
        }

        /// <summary>
        /// Keys are lowercase switch names under the default case-sensitive comparer, which is why
        /// other members lowercase them or compare with OrdinalIgnoreCase.
        /// </summary>
        private readonly Dictionary<string, ParameterModel> _modelElements = new Dictionary<string, ParameterModel>();

        /// <summary>
        /// Exact-key lookup returning null when absent; callers must pass the lowercase name.
        /// </summary>
        public IParameterInfo GetParameterInfo(string parameter)
        {
            if(_modelElements.ContainsKey(parameter))
                return _modelElements[parameter];

            return null;
        }
       
    }
}
