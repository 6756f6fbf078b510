/*
 * Shared switch names, lowercase as the model stores its keys, plus the help switches "h" and "?",
 * which the model refuses to register.
 */
using System.Collections.Generic;

namespace AlveLia.Libraries.CommandLine
{
    public static class CommandLineParamenterConstants
    {
        public const string Input  = "input";
        public const string Output = "output";
        public const string Config = "config";
        public const string Log    = "log";

        public static readonly List<string> HelpParameters = new List<string>{"h", "?"};
    }
}
