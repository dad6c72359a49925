using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Name-to-index tables that built-ins fill on their first call and reuse afterwards.
    /// </summary>
    public static class KeyIndexTables
    {
        public static Dictionary<string, int> NameIndex11;
        public static Dictionary<string, int> NameIndex12;
    }
}
