using System;
using System.Globalization;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// The helpers that the file-system and console functions call (CORE_FileSystem.cs, CFs.cs).
    /// </summary>
    public static partial class ScriptHelpers
    {
        public static string FunctionName(COREFunction f) { return f.Name; }

        public static class StringPool
        {
            public static string ReadString(int id) { return Singletons.StringPool.ReadString(id); }
        }

        /// <summary>
        /// C printf formatting: %[flags][width][.precision][length]type with the flags - + space 0
        /// #, the types d i u x X o f F e E g G c s and %% for a percent sign.
        /// </summary>
        public static class Printf
        {
            public static string Format(string format, object[] args)
            {
                StringBuilder sb = new StringBuilder();
                int a = 0;
                int i = 0;
                while (i < format.Length)
                {
                    char ch = format[i++];
                    // A lone '%' at the very end of the format is appended literally.
                    if (ch != '%' || i >= format.Length) { sb.Append(ch); continue; }
                    string flags = "";
                    while (i < format.Length && "-+ 0#".IndexOf(format[i]) >= 0) flags += format[i++];
                    int width = 0;
                    while (i < format.Length && char.IsDigit(format[i])) width = width * 10 + (format[i++] - '0');
                    int precision = -1;
                    if (i < format.Length && format[i] == '.')
                    {
                        i++;
                        // A '.' with no digits after it means precision 0, as in "%.f".
                        precision = 0;
                        while (i < format.Length && char.IsDigit(format[i])) precision = precision * 10 + (format[i++] - '0');
                    }
                    while (i < format.Length && "hlL".IndexOf(format[i]) >= 0) i++;
                    // A format that ends inside a spec, such as "%5", drops that spec without
                    // output.
                    if (i >= format.Length) break;
                    char type = format[i++];
                    if (type == '%') { sb.Append('%'); continue; }
                    // A missing argument becomes "". For %s this prints nothing, while numeric
                    // types fail to convert it and throw FormatException. Extra arguments are
                    // ignored.
                    object arg = a < args.Length ? args[a++] : "";
                    // Only d, i, u, f, F, e, E, g and G take zero padding. x, X and o are padded
                    // with spaces even with the 0 flag.
                    sb.Append(Pad(Convert1(type, flags, precision, arg), flags, width, "diufFeEgG".IndexOf(type) >= 0));
                }
                return sb.ToString();
            }

            private static string Convert1(char type, string flags, int precision, object arg)
            {
                CultureInfo ci = CultureInfo.InvariantCulture;
                // For integers, precision is the minimum number of digits, so "%.3d" of 5 gives
                // "005".
                int digits = Math.Max(precision, 0);
                string sign = flags.Contains("+") ? "+" : flags.Contains(" ") ? " " : "";
                switch (type)
                {
                    case 'd':
                    case 'i':
                        {
                            long n = Convert.ToInt64(arg is char ? (long)(char)arg : arg, ci);
                            // The value goes through decimal because Math.Abs(long.MinValue)
                            // throws OverflowException.
                            string s = Math.Abs((decimal)n).ToString(ci).PadLeft(digits, '0');
                            return (n < 0 ? "-" : sign) + s;
                        }
                    // A negative value wraps around, so -1 prints as 18446744073709551615.
                    case 'u': return unchecked((ulong)Convert.ToInt64(arg is char ? (long)(char)arg : arg, ci)).ToString(ci).PadLeft(digits, '0');
                    // A negative value prints in two's complement, so -1 gives ffffffffffffffff.
                    // The + and space flags do not apply to u, x, X or o.
                    case 'x': return (flags.Contains("#") ? "0x" : "") + Convert.ToInt64(arg, ci).ToString("x", ci).PadLeft(digits, '0');
                    case 'X': return (flags.Contains("#") ? "0X" : "") + Convert.ToInt64(arg, ci).ToString("X", ci).PadLeft(digits, '0');
                    case 'o': return (flags.Contains("#") ? "0" : "") + Convert.ToString(Convert.ToInt64(arg, ci), 8).PadLeft(digits, '0');
                    case 'f':
                    case 'F':
                    case 'e':
                    case 'E':
                    case 'g':
                    case 'G':
                        {
                            double d = Convert.ToDouble(arg, ci);
                            int p = precision < 0 ? 6 : precision;
                            string s;
                            if (type == 'f' || type == 'F') s = Math.Abs(d).ToString("F" + p, ci);
                            else if (type == 'e' || type == 'E') s = Math.Abs(d).ToString((p == 0 ? "0" : "0." + new string('0', p)) + type + "+00", ci);
                            else s = Math.Abs(d).ToString((type == 'g' ? "g" : "G") + (p == 0 ? 1 : p), ci);
                            // The sign comes from d < 0, so -0.0 prints without a "-".
                            return (d < 0 ? "-" : sign) + s;
                        }
                    // A string gives its first character, or "" when the string is empty. A number
                    // is taken as a character code, so 65 gives "A".
                    case 'c': return arg is string ? ((string)arg).Substring(0, Math.Min(1, ((string)arg).Length)) : arg is char ? arg.ToString() : ((char)Convert.ToInt32(arg, ci)).ToString();
                    case 's':
                        {
                            string s = Convert.ToString(arg, ci);
                            // Precision truncates text, so "%.2s" of "abc" gives "ab".
                            return precision >= 0 && precision < s.Length ? s.Substring(0, precision) : s;
                        }
                }
                // An unknown type prints nothing but still consumes an argument.
                return "";
            }

            private static string Pad(string s, string flags, int width, bool numeric)
            {
                if (s.Length >= width) return s;
                // The '-' flag takes precedence over '0'.
                if (flags.Contains("-")) return s.PadRight(width);
                if (flags.Contains("0") && numeric)
                {
                    // Zeros go after the sign, so "-5" at width 4 gives "-005".
                    int signLength = s.Length > 0 && "+- ".IndexOf(s[0]) >= 0 ? 1 : 0;
                    return s.Substring(0, signLength) + s.Substring(signLength).PadLeft(width - signLength, '0');
                }
                return s.PadLeft(width);
            }
        }
    }
}
