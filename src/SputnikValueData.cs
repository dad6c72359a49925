using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// A view of a value's payload (SputnikValue.value): its object, or the value itself as text.
    /// A number, text or value converts to a view, so it can be assigned through value.
    /// </summary>
    public sealed class SputnikValueData
    {
        public SputnikValue sv;

        public SputnikValueData(SputnikValue sv)
        {
            this.sv = sv;
        }

        public SVObject obj
        {
            get { return sv.GetObject(); }
        }

        public static implicit operator SputnikValueData(SputnikValue sv) { return new SputnikValueData(sv); }
        public static implicit operator SputnikValueData(string s) { return new SputnikValueData(new SputnikValue(s)); }
        public static implicit operator SputnikValueData(int i) { return new SputnikValueData(new SputnikValue(i)); }
        public static implicit operator SputnikValueData(long l) { return new SputnikValueData(new SputnikValue(l)); }
        public static implicit operator SputnikValueData(double d) { return new SputnikValueData(new SputnikValue(d)); }
        public static implicit operator string(SputnikValueData data) { return (string)data.sv; }
        // The payload read as one field of a union, named after the field's type.
        public SputnikValueData value { get { return this; } }
        public long svlong { get { return (long)sv; } set { sv.SetValueINT64(value); } }
        public int svint { get { return (int)sv; } }
        public string svstr { get { return (string)sv; } }
        public char svchar { get { return (char)sv; } }
        public sbyte svsbyte { get { return (sbyte)sv; } }
        public short svshort { get { return (short)sv; } }
        public ushort svushort { get { return (ushort)sv; } }
        public uint svuint { get { return (uint)sv; } }
        public ulong svulong { get { return (ulong)sv; } }
        public float svfloat { get { return (float)sv; } }
        public double svdouble { get { return (double)sv; } }
        public SVObject svobject { get { return sv.GetObject(); } }
        public List<SputnikValue> svarray { get { return sv.GetArray().GetARRAY(); } }
        public Dictionary<string, SputnikValue> arr { get { return sv.GetArray().GetHASH(); } }
    }
}
