/*
 * Turns raw argument tokens into ordered key/value pairs. Each token starting with '-' or '/' is a
 * key, split at its first space, ':' or '=' into key and value. A key with no value takes the next
 * non-key token as its value. Results accumulate in this instance's list, and every call returns
 * that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlveLia.Libraries.CommandLine
{
    public class CommandLineParameterParser : ICommandLineParameterParser
    {
        readonly IList<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();
        private string[] _separators = { " ", ":", "=" };
        private char[] _keyValues = { '-', '/', ':', ' ', '=' };

        public IEnumerable<KeyValuePair<string, string>> Parse(string[] parameters)
        {
            if (parameters == null)
                return _parameters;

            // Blank tokens are dropped and the rest trimmed; if none remain, the list is returned
            // as it is.
            List<string> parametersList =
                (from p in parameters where !p.IsNullOrWhiteSpace() select p.Trim()).ToList();

            if (parametersList.Count == 0)
                return _parameters;

            bool valuePending = true;
            string firstParameter = parametersList.First();

            // The first token must be a key or ArgumentException is thrown; later stray tokens
            // throw a plain Exception instead.
            if (!IsCurrentParamKey(firstParameter))
                throw new ArgumentException("Unrecognized Argument: '" + firstParameter + "'");

            var paramList = new List<string>();

            foreach (var s in parametersList)
            {
                var current = s.Trim();

                if (current.EndsWith("\""))
                    current = current.Substring(0, current.Length - 1) + "\\";

                paramList.Add(current);
            }

            parametersList = paramList;

            foreach (string currentString in parametersList)
            {
                // valuePending false means the last key still awaits a value: "-out", "x.txt"
                // become ("out","x.txt"), with spaces and quotes stripped from the value, while
                // "-out", "a", "b" throws on "b".
                if (!valuePending && !IsCurrentParamKey(currentString))
                {
                    var tmp = _parameters.Last();

                    _parameters.Remove(tmp);
                    _parameters.Add(
                        new KeyValuePair<string, string>(tmp.Key.Trim(), currentString.Trim(' ', '"', '\'')));

                    valuePending = true;
                }
                else if (IsCurrentParamKey(currentString))
                {
                    string value, key;
                    Parse(currentString, _separators, out key, out value);
                    _parameters.Add(new KeyValuePair<string, string>(key.Trim(), value.Trim()));

                    // A key that already carried a value, like "-out:x.txt", accepts no following
                    // value token.
                    valuePending = !value.IsNullOrWhiteSpace();
                }
                else
                    throw new Exception("Unrecognized Argument: '" + currentString + "'");
            }

            return _parameters;
        }

        private void Parse(String input, string[] seperators, out String key, out String value)
        {
            value = "";
            // The earliest separator wins, so "-path:C:\x" gives key "path" and value "C:\x", with
            // later colons staying in the value.
            int[] indexes =
                (from s in seperators select input.IndexOf(s, StringComparison.InvariantCultureIgnoreCase)).Where(
                    i => i != -1).ToArray();

            if (indexes.Length == 0)
            {
                key = input;
            }
            else
            {
                int index = indexes.Min();

                if (index > -1)
                {
                    key = input.Substring(0, index);

                    value = input.Substring(index + 1);

                    // Quotes are removed only when the value both starts and ends with one.
                    if ((value.StartsWith("\"") && (value.EndsWith("\""))))
                    {
                        value = value.Trim('\"');
                    }
                }
                else
                {
                    key = input;
                }
            }

            // Strips leading and trailing '-', '/', ':', space and '=' from the key.
            key = key.Trim(_keyValues);
        }

        private bool IsCurrentParamKey(String current)
        {
            // A token cannot start with both, so this is true for a leading '-' or '/'; a value
            // such as "-5" is therefore read as a new key.
            return current.StartsWith("-", StringComparison.InvariantCultureIgnoreCase) ^
                   current.StartsWith("/", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
