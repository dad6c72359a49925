namespace Sputnik
{
    /// <summary>
    /// Reads a value as a number or as text.
    /// </summary>
    public static class Helpers
    {
        public static int convertToInteger(SputnikValue sv) { return (int)sv; }
        public static string convertToString(SputnikValue sv) { return (string)sv; }
        public static SVObjType as_GUI(SVObject o) { return o.Type; }
    }
}
