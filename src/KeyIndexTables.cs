using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Name tables that functions build on their first call and keep for later calls.
    /// </summary>
    public static class KeyIndexTables
    {
        public static Dictionary<string, int> NameIndex11;
        public static Dictionary<string, int> NameIndex12;
    }
}
