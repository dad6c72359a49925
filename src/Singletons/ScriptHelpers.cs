using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// The one-operation steps that the file-system and console functions run through
    /// (CORE_FileSystem.cs, CFs.cs): each does the one thing its call sites show.
    /// </summary>
    public static partial class ScriptHelpers
    {
        public static string FunctionName(COREFunction f) { return f.Name; }

        public static class StringPool
        {
            public static string ReadString(int id) { return Singletons.StringPool.ReadString(id); }
        }

        // Parameters, errors, messages.
        public static class InstanceHolder0993 { public static int Count(List<Computable> Params) { return Params.Count; } }
        public static class StaticHolder45 { public static Computable Invoke(List<Computable> Params, int i) { return Params[i]; } }
        public static class InstanceHolder0414 { public static SputnikValue Invoke(Computable c, STACK mystack) { return c.GetSV(mystack); } }
        public static class SingletonHolder0497 { public static void Invoke(STACK mystack, STACKErrors e, string msg) { mystack.ThrowException(e, msg); } }
        public static class SingletonHolder1333 { public static string Apply(string a, string b) { return a + b; } }
        public static class StaticHolder1472 { public static string Invoke(COREFunction f) { return f.Name; } }
        public static class HolderEightyTwo { public static ComputableType Invoke(Computable c) { return c.cType; } }

        // Values.
        public static class InstanceHolder0584 { public static SVType Invoke(SputnikValue sv) { return sv.TYPE(); } }
        public static class SingletonHolder1376 { public static SVObject Invoke(SputnikValue sv) { return sv.GetObject(); } }
        public static class InstanceHolder1335 { public static SVObjType Invoke(SVObject o) { return o.Type; } }
        public static class SingletonHolder1498 { public static object Invoke(SVObject o) { return o.oVal; } }
        public static class StaticHolder157 { public static MemoryStream Invoke(SVObject o) { return (MemoryStream)o.oVal; } }
        public static class SingletonHolder1113 { public static byte[] Invoke(SVObject o) { return (byte[])o.oVal; } }
        public static class InstanceHolder0737 { public static void Invoke(SputnikValue sv, long value) { sv.SetValueINT64(value); } }
        public static class InstanceHolder0925 { public static void Invoke(SputnikValue sv, string value) { sv.SetValueSTRING(value); } }
        public static class InstanceHolder0063 { public static SputnikValue Apply(string s) { return new SputnikValue(s); } }
        public static class SingletonHolder0935 { public static void Invoke(SputnikValue sv) { sv.SetValueArray(); } }
        public static class SingletonHolderTwo { public static SVList Invoke(SputnikValue sv) { return sv.GetArray(); } }
        public static class CargoHolder { public static void Invoke(SVList list) { list.Clear(); } }
        public static class InstanceHolder0553 { public static void Invoke(SVList list, SputnikValue sv) { list.Push(sv); } }
        public static class Holder098 { public static string Apply(SputnikValue sv) { return (string)sv; } }
        public static class CharHolder { public static char Apply(SputnikValue sv) { return (char)sv; } }
        public static class InstanceHolder0635 { public static sbyte Apply(SputnikValue sv) { return (sbyte)sv; } }
        public static class StaticHolder121 { public static byte Apply(SputnikValue sv) { return (byte)sv; } }
        public static class InstanceHolder0285 { public static short Apply(SputnikValue sv) { return (short)sv; } }
        public static class Holder1072 { public static int Apply(SputnikValue sv) { return (int)sv; } }
        public static class InstanceHolder1077 { public static long Apply(SputnikValue sv) { return (long)sv; } }
        public static class SingletonHolder109 { public static ushort Apply(SputnikValue sv) { return (ushort)sv; } }
        public static class SingletonHolder1123 { public static uint Apply(SputnikValue sv) { return (uint)sv; } }
        public static class SVToUShortConverter { public static ulong Apply(SputnikValue sv) { return (ulong)sv; } }
        public static class Holder0182 { public static float Apply(SputnikValue sv) { return (float)sv; } }
        public static class DoubleConverter { public static double Apply(SputnikValue sv) { return (double)sv; } }

        // Text.
        public static class SingletonHolder0657 { public static string Apply(char[] chars) { return new string(chars); } }
        public static class SingletonHolder1206 { public static string Apply(string s) { return s; } }
        public static class InstanceHolder0388 { public static bool Apply(string s) { return !string.IsNullOrEmpty(s); } }
        public static class SingletonHolder0843 { public static bool Apply(string a, string b) { return a == b; } }
        public static class Holder079 { public static string[] Apply(string s, string separator) { return s.Split(new string[] { separator }, StringSplitOptions.None); } }
        public static class DefaultHolder057 { public static string Apply(string s, string oldText, string newText) { return s.Replace(oldText, newText); } }
        public static class HolderNine { public static string Apply(string format, byte b) { return string.Format(format, b); } }
        public static class SingletonHolder0203 { public static string Invoke(object o) { return o.ToString(); } }
        public static class SingletonHolder0384 { public static StringBuilder Apply() { return new StringBuilder(); } }
        public static class StaticHolder060 { public static void Invoke(StringBuilder sb, string s) { sb.Append(s); } }
        public static class HolderOneHundredTwentyFour { public static void Invoke(StringBuilder sb, int length) { sb.Length = length; } }
        public static class SingletonHolder1387 { public static void Invoke(StringBuilder sb, int capacity) { sb.Capacity = capacity; } }

        // Lists of format arguments.
        public static class InstanceHolder1196 { public static List<object> Apply() { return new List<object>(); } }
        public static class InstanceHolder0912 { public static void Invoke(List<object> list, object o) { list.Add(o); } }
        public static class InstanceHolder0184 { public static object[] Invoke(List<object> list) { return list.ToArray(); } }
        public static class InstanceHolder0047 { public static void Invoke(List<object> list) { list.Clear(); } }
        public static class InstanceHolder0856 { public static DateTime Apply() { return DateTime.Now; } }

        // Console.
        public static class InstanceHolder0873 { public static void Invoke(CONSOLE console, string s) { console.Print(s); } }

        // Files and streams.
        public static class SingletonHolder0948 { public static void Apply(string path, string contents) { File.WriteAllText(path, contents); } }
        public static class SingletonHolder1054 { public static long Invoke(Stream s, long offset, SeekOrigin origin) { return s.Seek(offset, origin); } }
        public static class InstanceHolder125 { public static long Invoke(Stream s) { return s.Length; } }
        public static class StaticHolder59 { public static long Invoke(Stream s) { return s.Position; } }
        public static class StaticHolder50 { public static int Invoke(Stream s, byte[] buffer, int offset, int count) { return s.Read(buffer, offset, count); } }

        // Directories.
        public static class SingletonHolder0342 { public static bool Apply(string path) { return Directory.Exists(path); } }
        public static class InstanceHolder1002 { public static DirectoryInfo Apply(string path) { return Directory.CreateDirectory(path); } }
        public static class GuardHolder { public static DirectoryInfo Apply(string path) { return new DirectoryInfo(path); } }
        public static class Holder061 { public static string Invoke(DirectoryInfo d) { return d.FullName; } }
        public static class InstanceHolder1454 { public static string Invoke(FileSystemInfo f) { return f.Name; } }
        public static class StaticHolder55 { public static string Apply(string a, string b) { return Path.Combine(a, b); } }
        public static class SingletonHolder1517 { public static FileInfo[] Invoke(DirectoryInfo d) { return d.GetFiles(); } }
        public static class SingletonHolder0678 { public static DirectoryInfo[] Invoke(DirectoryInfo d) { return d.GetDirectories(); } }
        public static class SingletonHolder1423 { public static FileInfo Invoke(FileInfo f, string dest, bool overwrite) { return f.CopyTo(dest, overwrite); } }
        public static class InstanceHolder1275 { public static DirectoryInfo Invoke(DirectoryInfo d, string name) { return new DirectoryInfo(Path.Combine(d.FullName, name)); } }
        public static class HolderOne { public static void Apply(cfDirCopy f, DirectoryInfo source, DirectoryInfo target) { f.CopyAll(source, target); } }

        /// <summary>
        /// C printf formatting: %[flags][width][.precision][length]type with the flags - + space 0
        /// #, the types d i u x X o f F e E g G c s and %% for a percent sign.
        /// </summary>
        public static class FormatHolder
        {
            public static string Apply(string format, object[] args)
            {
                StringBuilder sb = new StringBuilder();
                int a = 0;
                int i = 0;
                while (i < format.Length)
                {
                    char ch = format[i++];
                    if (ch != '%' || i >= format.Length) { sb.Append(ch); continue; }
                    string flags = "";
                    while (i < format.Length && "-+ 0#".IndexOf(format[i]) >= 0) flags += format[i++];
                    int width = 0;
                    while (i < format.Length && char.IsDigit(format[i])) width = width * 10 + (format[i++] - '0');
                    int precision = -1;
                    if (i < format.Length && format[i] == '.')
                    {
                        i++;
                        precision = 0;
                        while (i < format.Length && char.IsDigit(format[i])) precision = precision * 10 + (format[i++] - '0');
                    }
                    while (i < format.Length && "hlL".IndexOf(format[i]) >= 0) i++;
                    if (i >= format.Length) break;
                    char type = format[i++];
                    if (type == '%') { sb.Append('%'); continue; }
                    object arg = a < args.Length ? args[a++] : "";
                    sb.Append(Pad(Convert1(type, flags, precision, arg), flags, width, "diufFeEgG".IndexOf(type) >= 0));
                }
                return sb.ToString();
            }

            private static string Convert1(char type, string flags, int precision, object arg)
            {
                CultureInfo ci = CultureInfo.InvariantCulture;
                int digits = Math.Max(precision, 0);
                string sign = flags.Contains("+") ? "+" : flags.Contains(" ") ? " " : "";
                switch (type)
                {
                    case 'd':
                    case 'i':
                        {
                            long n = Convert.ToInt64(arg is char ? (long)(char)arg : arg, ci);
                            string s = Math.Abs((decimal)n).ToString(ci).PadLeft(digits, '0');
                            return (n < 0 ? "-" : sign) + s;
                        }
                    case 'u': return unchecked((ulong)Convert.ToInt64(arg is char ? (long)(char)arg : arg, ci)).ToString(ci).PadLeft(digits, '0');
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
                            return (d < 0 ? "-" : sign) + s;
                        }
                    case 'c': return arg is string ? ((string)arg).Substring(0, Math.Min(1, ((string)arg).Length)) : arg is char ? arg.ToString() : ((char)Convert.ToInt32(arg, ci)).ToString();
                    case 's':
                        {
                            string s = Convert.ToString(arg, ci);
                            return precision >= 0 && precision < s.Length ? s.Substring(0, precision) : s;
                        }
                }
                return "";
            }

            private static string Pad(string s, string flags, int width, bool numeric)
            {
                if (s.Length >= width) return s;
                if (flags.Contains("-")) return s.PadRight(width);
                if (flags.Contains("0") && numeric)
                {
                    int signLength = s.Length > 0 && "+- ".IndexOf(s[0]) >= 0 ? 1 : 0;
                    return s.Substring(0, signLength) + s.Substring(signLength).PadLeft(width - signLength, '0');
                }
                return s.PadLeft(width);
            }
        }
    }
}
