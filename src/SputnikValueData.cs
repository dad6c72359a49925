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
    }
}
