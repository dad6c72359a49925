using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Unpacks binary data by a format string. Each code reads one item, little-endian; a count
    /// after a code repeats it ("i3"), and "*" repeats it to the end of the data.
    /// Codes: c sbyte, C byte, s Int16, S UInt16, i/l Int32, I/L UInt32, q Int64, Q UInt64,
    /// f float, d double, a one character, A text of count characters (count 1 when none),
    /// z text up to a zero byte, x skipped byte.
    /// </summary>
    public static class dt
    {
        public static IList unPackData(string format, byte[] data, int skip)
        {
            List<object> items = new List<object>();
            int pos = skip;
            for (int i = 0; i < format.Length; i++)
            {
                char code = format[i];
                if (char.IsWhiteSpace(code)) continue;
                int count = 1;
                bool toEnd = false;
                if (i + 1 < format.Length && format[i + 1] == '*') { toEnd = true; i++; }
                else
                {
                    int start = i + 1;
                    while (i + 1 < format.Length && char.IsDigit(format[i + 1])) i++;
                    if (i >= start) count = int.Parse(format.Substring(start, i - start + 1));
                }
                if (code == 'A')
                {
                    int len = toEnd ? data.Length - pos : count;
                    if (pos + len > data.Length) return null;
                    items.Add(Encoding.Default.GetString(data, pos, len));
                    pos += len;
                    continue;
                }
                for (int n = 0; toEnd ? pos < data.Length : n < count; n++)
                {
                    int size = Size(code);
                    if (size < 0 || pos + size > data.Length) return null;
                    switch (code)
                    {
                        case 'c': items.Add((sbyte)data[pos]); break;
                        case 'C': items.Add(data[pos]); break;
                        case 's': items.Add(BitConverter.ToInt16(data, pos)); break;
                        case 'S': items.Add(BitConverter.ToUInt16(data, pos)); break;
                        case 'i': case 'l': items.Add(BitConverter.ToInt32(data, pos)); break;
                        case 'I': case 'L': items.Add(BitConverter.ToUInt32(data, pos)); break;
                        case 'q': items.Add(BitConverter.ToInt64(data, pos)); break;
                        case 'Q': items.Add(BitConverter.ToUInt64(data, pos)); break;
                        case 'f': items.Add(BitConverter.ToSingle(data, pos)); break;
                        case 'd': items.Add(BitConverter.ToDouble(data, pos)); break;
                        case 'a': items.Add((char)data[pos]); break;
                        case 'z':
                            int end = Array.IndexOf(data, (byte)0, pos);
                            if (end < 0) end = data.Length;
                            items.Add(Encoding.Default.GetString(data, pos, end - pos));
                            size = Math.Min(end + 1, data.Length) - pos;
                            break;
                    }
                    pos += size;
                }
            }
            return items;
        }

        /// <summary>
        /// The bytes of a text, one byte per character.
        /// </summary>
        public static byte[] StringToByteArray(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
                bytes[i] = (byte)s[i];
            return bytes;
        }

        private static int Size(char code)
        {
            switch (code)
            {
                case 'c': case 'C': case 'a': case 'x': case 'z': return 1;
                case 's': case 'S': return 2;
                case 'i': case 'l': case 'I': case 'L': case 'f': return 4;
                case 'q': case 'Q': case 'd': return 8;
                default: return -1;
            }
        }
    }
}
