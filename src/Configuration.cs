using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Start-up settings: lines put before every script, and the folders searched for a script
    /// file that is not found as given (separated by ';'; each is put in front of the name as it is).
    /// </summary>
    public static class Configuration
    {
        public static List<string> defaultArgs = new List<string>();
        public static string configPaths = AppDomain.CurrentDomain.BaseDirectory;
    }
}
