using System.Collections.Generic;

namespace AlveLia.Libraries.CommandLine
{
    /// <summary>
    /// Parses command line arguments 
    /// </summary>
    public interface ICommandLineParameterParser
        {
            /// <summary>
            /// Parses commande line arguments and returns them into a list of KeyValuePairs.
            /// </summary>
            /// <param name="parameters"></param>
            /// <returns></returns>
            IEnumerable<KeyValuePair<string, string>> Parse(string[] parameters);
     }
}
