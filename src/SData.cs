using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Reads and stores the values that the file and console functions work on.
    /// </summary>
    public static class SData
    {
        public static void toSV(SputnikValue sv, object value) { sv.SetValueAny(value); }
        public static string ToString(SputnikValue sv) { return (string)sv; }
        public static int toInteger(SputnikValue sv) { return (int)sv; }
        public static void Copy(SputnikValue to, SputnikValue from) { to.CloneSV(from); }
    }

    /// <summary>
    /// Scratch values and text builders for the functions that assemble a result piece by piece.
    /// </summary>
    public static class SDataMap
    {
        public static StringBuilder map_getStringBuilder() { return new StringBuilder(); }
        public static string map_getString(StringBuilder sb) { return sb.ToString(); }
        public static SputnikValue allocSV(int value) { return new SputnikValue(value); }
        public static SputnikValue allocSVCopy(SputnikValue sv, bool bReference) { return new SputnikValue(sv, bReference); }
        public static void freeSV(SputnikValue sv) { sv.Dispose(); }
    }

    /// <summary>
    /// The list of a value, which becomes an empty list first when it holds none.
    /// </summary>
    public static class SVLinkedList
    {
        public static SVList Access(SputnikValue sv) { return sv.AsList(); }
    }
}
