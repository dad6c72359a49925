using System.Globalization;

namespace Sputnik
{
    /// <summary>
    /// Number tests and conversions on text, as values use them.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True for a whole or decimal number with an optional sign, such as "-12" or "3.5".
        /// </summary>
        public static bool IsNumeric(this string s)
        {
            double d;
            return s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// A part of a text cut at a separator: 0 is the part before the first separator, 1 the
        /// part between the first and the last, 2 the part after the last ("s/a/b/g" gives "s",
        /// "a/b" and "g").
        /// </summary>
        public static string GetSubStr(this string s, int field, string separator)
        {
            int first = s.IndexOf(separator);
            int last = s.LastIndexOf(separator);
            if (first < 0) return field == 0 ? s : "";
            switch (field)
            {
                case 0: return s.Substring(0, first);
                case 1: return last > first ? s.Substring(first + separator.Length, last - first - separator.Length) : "";
                default: return s.Substring(last + separator.Length);
            }
        }
        /// <summary>
        /// The number the text holds, or 0 when it holds none.
        /// </summary>
        public static double GetDouble(this string s)
        {
            double d;
            if (s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }

        /// <summary>
        /// The text with its first character in upper case ("abc" gives "Abc").
        /// </summary>
        public static string FirstCharToUpper(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : char.ToUpper(s[0]) + s.Substring(1);
        }
    }
}
