using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// String helpers of the built-in functions.
    /// </summary>
    public static class HelperString
    {
        /// <summary>
        /// Each byte becomes the character of the same code (0-255); string2bytes reverses it.
        /// </summary>
        public static string bytes2string(byte[] bytes)
        {
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++) chars[i] = (char)bytes[i];
            return new string(chars);
        }

        /// <summary>
        /// Each character becomes one byte holding the low 8 bits of its code.
        /// </summary>
        public static byte[] string2bytes(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++) bytes[i] = (byte)s[i];
            return bytes;
        }

        public static string toLower(string s)
        {
            // Uses the current culture, so the result can differ between machines (a Turkish
            // culture maps 'I' to a dotless i).
            return s.ToLower();
        }

        /// <summary>
        /// The arguments of a printf call (Params[1] on), each evaluated and turned into the .NET
        /// value its place in the format asks for: a whole number for %d %i %u %o %x %X %c, a
        /// double for %e %f %g, text for %s. Arguments beyond the format's places are kept as text.
        /// </summary>
        public static List<object> getPrintfArray(string format, List<Computable> Params, STACK paramStack)
        {
            // One kind per argument the format takes. A '*' width or precision takes a
            // whole-number argument of its own, so "%*d %s" gives d, d, s; this keeps later kinds
            // lined up with their arguments.
            List<char> kinds = new List<char>();
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] != '%')
                    continue;
                int j = i + 1;
                for (; j < format.Length && "-+ #0123456789.*hlLqjzt".IndexOf(format[j]) >= 0; j++)
                    if (format[j] == '*')
                        kinds.Add('d');
                // "%%" adds no kind because it takes no argument.
                if (j < format.Length && format[j] != '%')
                    kinds.Add(format[j]);
                i = j;
            }

            List<object> array = new List<object>();
            for (int p = 1; p < Params.Count; p++)
            {
                SputnikValue sv = Params[p].GetSV(paramStack);
                // Params[0] is the format itself, so argument p matches kind p - 1.
                char kind = (p - 1 < kinds.Count) ? kinds[p - 1] : 's';
                // A non-numeric string for %c is passed as text so printf takes its first
                // character; "65" becomes 65 and prints as 'A'.
                if (kind == 'c' && sv.TYPE() == SVType.STRING && !sv.IsNumeric())
                    array.Add((string)sv);
                else if ("diuoxXc".IndexOf(kind) >= 0)
                    array.Add((long)sv);
                else if ("eEfFgG".IndexOf(kind) >= 0)
                    array.Add((double)sv);
                else
                    array.Add((string)sv);
            }
            return array;
        }

        public static void printfDelObjArray(List<object> array)
        {
            array.Clear();
        }

        /// <summary>
        /// C-style formatting: %[flags][width][.precision][length]conversion, with the flags
        /// - + space # 0, a width or precision of * taken from the arguments, and the conversions
        /// d i u o x X e E f F g G c s and %%. Numbers are written with '.' as decimal point.
        /// </summary>
        public static string printf(string format, object[] args)
        {
            StringBuilder sb = new StringBuilder();
            int argIndex = 0;
            int i = 0;
            while (i < format.Length)
            {
                char ch = format[i++];
                if (ch != '%')
                {
                    sb.Append(ch);
                    continue;
                }
                // "%%" writes one '%' and takes no argument.
                if (i < format.Length && format[i] == '%')
                {
                    sb.Append('%');
                    i++;
                    continue;
                }

                // Flags may repeat and come in any order.
                bool left = false, plus = false, space = false, alt = false, zero = false;
                for (; i < format.Length; i++)
                {
                    char f = format[i];
                    if (f == '-') left = true;
                    else if (f == '+') plus = true;
                    else if (f == ' ') space = true;
                    else if (f == '#') alt = true;
                    else if (f == '0') zero = true;
                    else break;
                }

                int width = 0;
                if (i < format.Length && format[i] == '*')
                {
                    width = (int)ToLong(NextArg(args, ref argIndex));
                    // As in C, a negative '*' width means left-justify at its magnitude: -5 gives
                    // width 5, left.
                    if (width < 0) { left = true; width = -width; }
                    i++;
                }
                else
                    while (i < format.Length && char.IsDigit(format[i]))
                        width = width * 10 + (format[i++] - '0');

                int precision = -1;
                if (i < format.Length && format[i] == '.')
                {
                    i++;
                    precision = 0;
                    if (i < format.Length && format[i] == '*')
                    {
                        // A negative '*' precision counts as none, because every later use checks
                        // precision >= 0 or treats below 0 as 6.
                        precision = (int)ToLong(NextArg(args, ref argIndex));
                        i++;
                    }
                    else
                        while (i < format.Length && char.IsDigit(format[i]))
                            precision = precision * 10 + (format[i++] - '0');
                }

                // Length modifiers are skipped; the argument's own type decides the size.
                while (i < format.Length && "hlLqjzt".IndexOf(format[i]) >= 0)
                    i++;
                // When the format ends inside a specification, everything from its '%' is written
                // as it stands: "x=%-5" gives "x=%-5".
                if (i >= format.Length)
                {
                    sb.Append(format, format.LastIndexOf('%'), format.Length - format.LastIndexOf('%'));
                    break;
                }

                char conv = format[i++];
                // Arguments are used in order; one past the end is null, which reads as 0 or "".
                object arg = NextArg(args, ref argIndex);
                string body;
                string sign = "";
                bool numeric = true;
                switch (conv)
                {
                    case 'd':
                    case 'i':
                        {
                            long v = ToLong(arg);
                            // Computing the magnitude as -(v + 1) + 1 in ulong avoids overflow at
                            // long.MinValue, which gives 9223372036854775808.
                            body = IntDigits(v < 0 ? (ulong)(-(v + 1)) + 1 : (ulong)v, 10, false, precision);
                            sign = v < 0 ? "-" : plus ? "+" : space ? " " : "";
                            break;
                        }
                    case 'u':
                        // A negative value shows as its 64-bit two's complement: -1 gives
                        // 18446744073709551615.
                        body = IntDigits((ulong)ToLong(arg), 10, false, precision);
                        break;
                    case 'o':
                        body = IntDigits((ulong)ToLong(arg), 8, false, precision);
                        // With '#' the body starts with 0; this also turns the empty body from
                        // ".0" with a value of 0 into "0".
                        if (alt && !body.StartsWith("0")) body = "0" + body;
                        break;
                    case 'x':
                    case 'X':
                        {
                            ulong v = (ulong)ToLong(arg);
                            body = IntDigits(v, 16, conv == 'X', precision);
                            // Goes in sign so that zero padding comes after it: "%#06x" with 255
                            // gives "0x00ff". C writes no prefix for 0.
                            if (alt && v != 0) sign = conv == 'X' ? "0X" : "0x";
                            break;
                        }
                    case 'e':
                    case 'E':
                    case 'f':
                    case 'F':
                    case 'g':
                    case 'G':
                        {
                            double v = ToDouble(arg);
                            // The test 1 / v < 0 catches -0.0, so it prints "-0.000000".
                            sign = (v < 0 || (v == 0 && 1 / v < 0)) ? "-" : plus ? "+" : space ? " " : "";
                            body = FloatText(Math.Abs(v), conv, precision < 0 ? 6 : precision, alt);
                            // nan and inf are padded with spaces, never zeros.
                            if (double.IsNaN(v) || double.IsInfinity(v)) zero = false;
                            break;
                        }
                    case 'c':
                        {
                            string t = arg as string;
                            // A number becomes the char of its low 16 bits: 65 gives "A". An empty
                            // string gives nothing.
                            body = t != null ? (t.Length > 0 ? t.Substring(0, 1) : "") : ((char)ToLong(arg)).ToString();
                            numeric = false;
                            break;
                        }
                    case 's':
                        // Precision is the most characters written: "%.2s" with "abc" gives "ab".
                        body = Convert.ToString(arg, CultureInfo.InvariantCulture) ?? "";
                        if (precision >= 0 && precision < body.Length) body = body.Substring(0, precision);
                        numeric = false;
                        break;
                    default:
                        // An unknown conversion is written out as it stands.
                        body = "%" + conv;
                        numeric = false;
                        // Hands the argument back, so the next specification gets it.
                        argIndex--;
                        break;
                }

                // Zero padding applies to numbers only, and not to whole numbers with a precision.
                bool intConv = "diuoxX".IndexOf(conv) >= 0;
                // With "%05d" and -42, pad is 2 and the output is "-0042". With "%05.3d" and 7,
                // zero is ignored and the output is "  007".
                int pad = width - sign.Length - body.Length;
                if (pad <= 0)
                    sb.Append(sign).Append(body);
                else if (left)
                    sb.Append(sign).Append(body).Append(' ', pad);
                else if (zero && numeric && !(intConv && precision >= 0))
                    sb.Append(sign).Append('0', pad).Append(body);
                else
                    sb.Append(' ', pad).Append(sign).Append(body);
            }
            return sb.ToString();
        }

        private static object NextArg(object[] args, ref int argIndex)
        {
            if (argIndex < args.Length)
                return args[argIndex++];
            // Still advances past the end, so the decrement for an unknown conversion stays
            // balanced.
            argIndex++;
            return null;
        }

        private static long ToLong(object o)
        {
            if (o == null) return 0;
            // The (long) cast drops the fraction toward zero: 3.9 gives 3.
            if (o is string) return (long)((string)o).GetDouble();
            if (o is double || o is float) return (long)Convert.ToDouble(o);
            // Keeps the bits of a value above long.MaxValue, so %u and %x show it unchanged.
            if (o is ulong) return unchecked((long)(ulong)o);
            // A value that cannot be converted reads as 0 instead of throwing.
            try { return Convert.ToInt64(o); } catch { return 0; }
        }

        private static double ToDouble(object o)
        {
            if (o == null) return 0;
            if (o is string) return ((string)o).GetDouble();
            try { return Convert.ToDouble(o); } catch { return 0; }
        }

        /// <summary>
        /// Octal comes from Convert.ToString(long, 8) on the same bits, which gives the unsigned
        /// octal digits.
        /// </summary>
        private static string IntDigits(ulong v, int radix, bool upper, int precision)
        {
            string digits;
            if (radix == 10) digits = v.ToString(CultureInfo.InvariantCulture);
            else if (radix == 16) digits = v.ToString(upper ? "X" : "x");
            else digits = Convert.ToString(unchecked((long)v), 8);
            // A precision of 0 writes nothing for the value 0, as in C.
            if (precision == 0 && v == 0) return "";
            // Precision is the least number of digits: 42 with precision 5 gives "00042".
            return precision > digits.Length ? new string('0', precision - digits.Length) + digits : digits;
        }

        private static string FloatText(double v, char conv, int precision, bool alt)
        {
            bool upper = char.IsUpper(conv);
            if (double.IsNaN(v)) return upper ? "NAN" : "nan";
            if (double.IsInfinity(v)) return upper ? "INF" : "inf";
            string text;
            switch (char.ToLower(conv))
            {
                case 'f':
                    text = v.ToString("F" + precision, CultureInfo.InvariantCulture);
                    // "%#.0f" with 3 gives "3.", as in C.
                    if (alt && precision == 0) text += ".";
                    return text;
                case 'e':
                    return ExpText(v, precision, upper, alt);
                default:
                    {
                        // %g: %e when the exponent is below -4 or not below the precision, else
                        // %f; trailing zeros go unless the # flag is given.
                        int p = precision == 0 ? 1 : precision;
                        // A precision of 0 counts as 1. The exponent is taken after %e rounding to
                        // p digits, so 9.9999 with p = 2 rounds to 1.0e+01 (exp 1 < 2) and prints
                        // with 0 decimals as "10".
                        string probe = ExpText(v, p - 1, false, false);
                        int exp = int.Parse(probe.Substring(probe.IndexOf('e') + 1), CultureInfo.InvariantCulture);
                        if (exp < -4 || exp >= p)
                        {
                            text = ExpText(v, p - 1, upper, alt);
                            if (!alt)
                            {
                                int e = text.IndexOf(upper ? 'E' : 'e');
                                text = TrimZeros(text.Substring(0, e)) + text.Substring(e);
                            }
                        }
                        else
                        {
                            // p - 1 - exp decimals keep p significant digits: 0.0001234 with p = 6
                            // gets 9 decimals, "0.000123400", which trims to "0.0001234".
                            text = v.ToString("F" + Math.Max(0, p - 1 - exp), CultureInfo.InvariantCulture);
                            if (!alt) text = TrimZeros(text);
                        }
                        return text;
                    }
            }
        }

        private static string ExpText(double v, int precision, bool upper, bool alt)
        {
            // Formats with the .NET "e" specifier before the exponent is rewritten below.
            string t = v.ToString((upper ? "E" : "e") + precision, CultureInfo.InvariantCulture);
            // .NET writes three exponent digits; C writes at least two.
            int e = t.IndexOf(upper ? 'E' : 'e');
            string mant = t.Substring(0, e);
            int exp = int.Parse(t.Substring(e + 1), CultureInfo.InvariantCulture);
            // With '#' and precision 0 the point stays: "2.e+00".
            if (alt && precision == 0) mant += ".";
            // "1.5e+003" becomes "1.5e+03"; an exponent of 100 or more keeps all its digits.
            return mant + (upper ? "E" : "e") + (exp < 0 ? "-" : "+") + Math.Abs(exp).ToString("00");
        }

        private static string TrimZeros(string t)
        {
            // Text without a point is left alone, so the zeros of "100" stay.
            if (t.IndexOf('.') < 0) return t;
            t = t.TrimEnd('0');
            return t.EndsWith(".") ? t.Substring(0, t.Length - 1) : t;
        }
    }
}
