using System;
using System.Text.RegularExpressions;

namespace Sputnik
{
    /// <summary>
    /// Value and text helpers of the structure and memory functions.
    /// </summary>
    public static class SUPER
    {
        /// <summary>
        /// The text of a script value, or of any other object (a regex group gives its text); null stays null.
        /// </summary>
        public static string Array2String(object o)
        {
            if (o == null) return null;
            if (o is SputnikValue) return (string)(SputnikValue)o;
            return o.ToString();
        }
        public static int Array2Int32(SputnikValue sv) { return (int)sv; }
        public static long String2Int64(SputnikValue sv) { return (long)sv; }
        public static int Double2Int(double d) { return (int)d; }
        public static long VoidPToInt64(ref IntPtr p) { return p.ToInt64(); }
        public static string RemoveDQs(string s) { return s == null ? null : s.Replace("\"", ""); }
        public static string RemoveSQs(string s) { return s == null ? null : s.Replace("'", ""); }
        public static SVType GetSVType(SputnikValue sv) { return sv.TYPE(); }
        public static SVObjType GetSV_ObjType(SputnikValue sv) { return sv.objType; }
        public static object GetSV_Obj(SputnikValue sv) { return sv.GetObject().oVal; }

        /// <summary>
        /// True for a number of any width (not a string, array, reference or object).
        /// </summary>
        public static bool IsNumericType(SputnikValue sv)
        {
            switch (sv.TYPE())
            {
                case SVType.STRING:
                case SVType.ARRAY:
                case SVType.REFERENCE:
                case SVType.OBJECT:
                case SVType.ERROR:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The groups of the first match of the pattern in the text, or null when it does not match.
        /// </summary>
        public static GroupCollection GetMatchingGroups(string text, string pattern)
        {
            Match m = Regex.Match(text, pattern);
            return m.Success ? m.Groups : null;
        }

        /// <summary>
        /// The part number index of the text split at the separator, trimmed; "" when there is none.
        /// </summary>
        public static string SubStr(int index, string text, string separator)
        {
            string[] parts = text.Split(new string[] { separator }, StringSplitOptions.None);
            return index < parts.Length ? parts[index].Trim() : "";
        }

        public static DLLStruct DLLStructFindByName(DLLStructList list, string name)
        {
            return list.getObject(name);
        }
    }
}
