/*
 * Returns true when the string is null or holds only whitespace, e.g. "  " gives true.
 */
using System;

namespace AlveLia.Libraries.CommandLine
{
    internal static class CommandLineExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            if (value == null)
                return true;

            if (value.Trim().Length == 0)
                return true;

            return false;
        }
    }
}
