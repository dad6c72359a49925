namespace Sputnik
{
    /// <summary>
    /// Makes and reads values for the window and thread functions (cWindows.cs).
    /// </summary>
    public static class SVUtils
    {
        public static SputnikValue MakeString(string value) { return new SputnikValue(value); }
        public static SputnikValue MakeInt64(long value) { return new SputnikValue(value); }
        public static SputnikValue MakeArray() { SputnikValue sv = new SputnikValue(); sv.SetValueArray(); return sv; }
        public static string GetStringFromComputable(SputnikValue sv) { return (string)sv; }
        public static long GetInt64FromComputable(SputnikValue sv) { return (long)sv; }
        public static SVType GetDataType(SputnikValue sv) { return sv.TYPE(); }
        public static SVObject GetObject(SputnikValue sv) { return sv.GetObject(); }
        public static SVObjType GetObjectType(SVObject obj) { return obj.Type; }
        /// <summary>
        /// The kind of the GUI object that a value holds.
        /// </summary>
        public static GUIObjectType GetGUIOBJECT(SVObject obj) { return ((GUIObject)obj).TYPE(); }
        public static void SetArray(SputnikValue sv) { sv.SetValueArray(); }
        public static SVList GetList(SputnikValue sv) { return sv.GetArray(); }
        public static void AddValue(SVList list, SputnikValue sv) { list.Push(sv); }
    }
}
