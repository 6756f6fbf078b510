/*
 * Builds a queryable list of command line key/value pairs from raw arguments, doing all the work
 * in the constructor. The parser splits the arguments into pairs. If a help key is found,
 * processing stops early. Otherwise the model resolves aliases and validates the pairs, and for
 * repeatable parameters a value ending in ".lst" is replaced by the non-empty lines of that file.
 * Duplicate pairs are then removed, and all later lookups match keys ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace AlveLia.Libraries.CommandLine
{
    // To use this class, create an instance with the object ICommandLineParameterParser parser, which will translate the input parameters into a list key pairs.
    // These key pairs are stored in a list of key/value pairs, which can be queried to have the value for a certain parameter.

    /// <summary>
    /// This class handles command line parameters of a program, reading and post-processing them, as well as giving help.
    /// </summary>
    public class CommandLineParameters: IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// A value with this extension, compared after lowercasing, names a file whose lines become
        /// separate values.
        /// </summary>
        public const string ParamListFileExtension = ".lst";

        /// <summary>
        /// Final pairs after alias resolution, file expansion and de-duplication; left null when
        /// the constructor returns early on a help key.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _parameterList;

        public bool HelpRequest { get; protected set; }

        /// <summary>
        /// Yields the first value whose key matches ignoring case, or null when none does.
        /// </summary>
        public string this[string key]
        {
            get
            {
                return GetValue(key);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: parse, help check, alias resolution, null-value
        /// normalisation, validation, list-file expansion, de-duplication; throws on null
        /// arguments, an empty argument array, failed validation or a missing list file.
        /// </summary>
        public CommandLineParameters(string[] inputArguments, ICommandLineParameterParser parser, ICommandLineParameterModel model)
        {
            HelpRequest = false;

            if (parser == null)
                throw new ArgumentNullException("parser");

            if (model == null)
                throw new ArgumentNullException("model");

            if (inputArguments == null)
                throw new ArgumentNullException("inputArguments");

            if (inputArguments != null)
                if (inputArguments.Length == 0)
                    throw new ArgumentOutOfRangeException("inputArguments", "Expected at least one argument to pars");

            var rawPairs = parser.Parse(inputArguments).ToList();

            // A help key, matched ignoring case, sets HelpRequest and skips alias resolution and
            // validation, so an otherwise invalid argument set still reports a help request.
            foreach (var helpKey in CommandLineParameterModel.HelpKeys)
            {
                var help = from p in rawPairs
                    where string.Compare(helpKey, p.Key, true) == 0
                    select p;

                if (help != null)
                    if (help.Count() > 0)
                    {
                        HelpRequest = true;
                        return;
                    }
            }

            var presolvedParameters = model.ResolveAliases(rawPairs);

            var postprocessedParameters = new List<KeyValuePair<string, string>>();
            // Null values become empty strings so validation and lookups never see null; e.g. a
            // bare flag ends up with "".
            foreach (var p in presolvedParameters)
            {
                string val = p.Value ?? string.Empty;

                postprocessedParameters.Add(new KeyValuePair<string, string>(p.Key, val));
            }

            var validationErrors = new List<string>();
            // Validation runs before list files are read, so values taken from a file are not
            // checked by the model.
            var ok = model.Validate(postprocessedParameters, validationErrors);

            if (!ok)
            {
                // The message starts with the original arguments joined by spaces, followed by one
                // line per validation error.
                var sb = new StringBuilder("Invalid Command Line Parameters: input arguments:" + string.Join(" ", inputArguments) + Environment.NewLine);

                validationErrors.ForEach(x => sb.AppendLine(x));

                var ex = new Exception(sb.ToString());

                throw ex;
            }

            // Expansion comes before de-duplication, so a value given both directly and inside a
            // list file is kept once.
            postprocessedParameters = ReadParametersFromFiles(postprocessedParameters, model);

            _parameterList = ClearSameValues(postprocessedParameters);
        }

        /// <summary>
        /// Walks parameters in the model's enumeration order, not input order, so only pairs whose
        /// key matches a parameter the model enumerates are kept.
        /// </summary>
        private List<KeyValuePair<string, string>> ReadParametersFromFiles(List<KeyValuePair<string, string>> postprocessedParameters, ICommandLineParameterModel model)
        {
            var res = new List<KeyValuePair<string, string>>();
            foreach (string param in model)
            {
                IParameterInfo parameterInfo = model.GetParameterInfo(param);

                // Only Arbitrary and AtLeastOnce parameters get list-file expansion; empty values
                // and all other occurrences are copied unchanged.
                foreach (string val in GetValues(postprocessedParameters, param))
                    if (parameterInfo.Occurence == ParameterOccurrence.Arbitrary || parameterInfo.Occurence == ParameterOccurrence.AtLeastOnce)
                        if (!string.IsNullOrEmpty(val))
                            res.AddRange(ExpandValues(val, param));
                        else
                            res.Add(new KeyValuePair<string, string>(param, val));
                    else
                        res.Add(new KeyValuePair<string, string>(param, val));
            }

            return (res);

        }

        /// <summary>
        /// E.g. "files.LST" naming a file with lines "a", "" and " b " yields (parameter,"a") and
        /// (parameter,"b"); any other extension yields the value itself.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> ExpandValues(string val, string parameter)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

            string ext;
            // If extracting the extension throws, the value is kept as a plain value rather than
            // treated as a file.
            try
            {
                ext = Path.GetExtension(val).ToLower();
            }
            catch
            {
                list.Add(new KeyValuePair<string, string>(parameter, val));
                return list;
            }

            if (ext == ParamListFileExtension)
            {
                // A missing list file is an error rather than being passed through as a literal
                // value.
                if (File.Exists(val))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(val))
                    {
                        while (!sr.EndOfStream)
                        {
                            // Whitespace-only lines are skipped and each kept line is trimmed.
                            string line = sr.ReadLine().Trim();
                            if (!string.IsNullOrEmpty(line))
                                list.Add(new KeyValuePair<string, string>(parameter, line.Trim()));
                        }
                    }
                }
                else
                    throw new Exception("File with parameters '" + val + "' doesn't exist");
            }
            else
                list.Add(new KeyValuePair<string, string>(parameter, val));

            return list;
        }

        /// <summary>
        /// Removes duplicate key/value pairs, comparing keys and values case-insensitively.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private List<KeyValuePair<string, string>> ClearSameValues(List<KeyValuePair<string, string>> input)
        {
            var cleared = new List<KeyValuePair<string, string>>();

            // Keeps the first occurrence and preserves order; e.g. ("Src","A") then ("src","a")
            // leaves only ("Src","A").
            foreach (var p in input)
                if (!cleared.Any(pp => EqualStrings(pp.Key, p.Key) && EqualStrings(pp.Value, p.Value)))
                    cleared.Add(p);

            return (cleared);
        }

        public string GetValue(string key)
        {
            // An empty key is rejected with ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            var match = from x in _parameterList
                        where EqualStrings(x.Key, key)
                        select x;

            // With no match, FirstOrDefault gives a default pair, so the result is null rather
            // than an exception.
            var v = match.FirstOrDefault().Value;

            return v;
        }

        /// <summary>
        /// The query is deferred and reads the list only when enumerated.
        /// </summary>
        public IEnumerable<string> GetValues(List<KeyValuePair<string,string>> list, string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            var res = from a in list
                        where EqualStrings(a.Key, key)
                        select a.Value;
            return res;
        }

        public IEnumerable<string> GetValues(string key) { return (GetValues(_parameterList, key)); }

        public bool ContainsKey(string key)
        {
            // Null only when the constructor stopped at a help key, so every key then reports
            // absent.
            if (_parameterList == null)
                return (false);

            var a = (from x in _parameterList
                     where EqualStrings(x.Key, key)
                     select x).Any();

            return a;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _parameterList.GetEnumerator();
        }

        public IEnumerator GetGenericEnumerator()
        {
            return _parameterList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetGenericEnumerator();
        }

        /// <summary>
        /// Ordinal and case-insensitive; used for all key and value comparisons here except the
        /// help-key check.
        /// </summary>
        private bool EqualStrings(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
