namespace Sputnik
{
    /// <summary>
    /// Builds a message from its parts, in order.
    /// </summary>
    public static class CString
    {
        public static string format(params object[] parts)
        {
            return string.Concat(parts);
        }
    }

    /// <summary>
    /// Text edits of the string functions.
    /// </summary>
    public static class Ext
    {
        /// <summary>
        /// Replaces pattern in subject (as a regular expression when isRegEx is set), at most
        /// limit times when limit is not negative.
        /// </summary>
        public static string StringReplace(string subject, string pattern, string replace, bool isRegEx, int limit)
        {
            if (pattern == "")
                return subject;
            if (isRegEx)
                return new System.Text.RegularExpressions.Regex(pattern).Replace(subject, replace, limit < 0 ? -1 : limit);
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            int start = 0, done = 0, at;
            while ((limit < 0 || done < limit) && (at = subject.IndexOf(pattern, start, System.StringComparison.Ordinal)) >= 0)
            {
                b.Append(subject, start, at - start).Append(replace);
                start = at + pattern.Length;
                done++;
            }
            return b.Append(subject.Substring(start)).ToString();
        }

        /// <summary>
        /// The text with its first character lower-cased.
        /// </summary>
        public static string LowerFirst(string s)
        {
            return s.Length == 0 ? s : char.ToLower(s[0]) + s.Substring(1);
        }
    }
}
