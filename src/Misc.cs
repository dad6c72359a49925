using System;
using System.IO;

namespace Sputnik
{
    public static class Misc
    {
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
