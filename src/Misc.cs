using System;
using System.IO;

namespace Sputnik
{
    /// <summary>
    /// Small text helpers that the script functions call.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// The text without one pair of enclosing double or single quotes; other text as it is.
        /// </summary>
        public static string RemoveQuotes(string s)
        {
            if (s.Length >= 2 && (s[0] == '"' || s[0] == '\'') && s[s.Length - 1] == s[0])
                return s.Substring(1, s.Length - 2);
            return s;
        }

        public static bool isEqual(string a, string b) { return string.Equals(a, b); }

        /// <summary>
        /// A path with its environment variables (%NAME%) expanded and either slash turned into the
        /// system's separator.
        /// </summary>
        public static string preparsePath(string path)
        {
            path = Environment.ExpandEnvironmentVariables(path);
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
