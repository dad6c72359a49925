namespace Sputnik
{
    /// <summary>
    /// Reads and sets values for the functions of cfPHandle.cs.
    /// </summary>
    public static class CM
    {
        public static SputnikValue GetSV(Computable c, STACK mystack) { return c.GetSV(mystack); }
        public static SVType GetSVlangType(SputnikValue sv) { return sv.TYPE(); }
        public static SVObject GetSVobj(SputnikValue sv) { return sv.GetObject(); }
        public static SVObjType ObjTypesvobj(SVObject obj) { return obj.Type; }
        /// <summary>
        /// A direct cast, so an object of any other kind throws InvalidCastException instead of
        /// giving null.
        /// </summary>
        public static SputnikSocket ObjGetsvsocket(SVObject obj) { return (SputnikSocket)obj; }
        public static string ConvertSVToString(SputnikValue sv) { return (string)sv; }
        public static double ConvertSVToDouble(SputnikValue sv) { return (double)sv; }
        public static long ConvertSVToLong(SputnikValue sv) { return (long)sv; }
        /// <summary>
        /// The result is a 32-bit unsigned value.
        /// </summary>
        public static uint ConvertSVToULong(SputnikValue sv) { return (uint)sv; }
        public static void SetSVlong(SputnikValue sv, long value) { sv.SetValueINT64(value); }
        public static void SetSVdouble(SputnikValue sv, double value) { sv.SetValueDOUBLE(value); }
    }
}
