using System;

namespace Sputnik
{
    // Small helpers that the GUI functions call, each holding only the members they use.

    /// <summary>
    /// Stores and reads the object payload of a value.
    /// </summary>
    public static class atom
    {
        public static void setObject(SputnikValue sv, object obj, SVObjType type) { sv.SetValueOBJECT(obj, type); }
        public static SVObject getObject(SputnikValue sv) { return sv.GetObject(); }
    }

    /// <summary>
    /// The border a script chooses for a window made by GUICREATE.
    /// </summary>
    public enum WINDOW_BORDER
    {
        WINDOW_NONE,
        WINDOW_STATIC_SINGLE,
        WINDOW_STATIC_3D,
        WINDOW_DIALOG,
        WINDOW_SIZABLE,
        WINDOW_STATIC_TOOL,
        WINDOW_DIALOG_SIZABLE,
    }

    /// <summary>
    /// The running built-in, as its messages name it.
    /// </summary>
    public static class COREObjects
    {
        public sealed class FunctionInstance
        {
            private readonly COREFunction function;
            public FunctionInstance(COREFunction function) { this.function = function; }
            public string getBaseName() { return function.Name; }
        }

        public static FunctionInstance getFunctionInstance(COREFunction function) { return new FunctionInstance(function); }
    }

    public static class GLOBAL
    {
        public static SputnikValue evaluateComputable(Computable c, STACK mystack) { return c.GetSV(mystack); }
    }

    public static class F
    {
        /// <summary>
        /// The text without one pair of enclosing double or single quotes.
        /// </summary>
        public static string removeQuotes(string s)
        {
            if (s.Length >= 2 && (s[0] == '"' || s[0] == '\'') && s[s.Length - 1] == s[0])
                return s.Substring(1, s.Length - 2);
            return s;
        }
    }

    public static class SVO
    {
        public static GUIObject getGUIObject(SputnikValue sv) { return (GUIObject)sv.GetObject(); }
    }

    /// <summary>
    /// Window handles carried as 64-bit numbers.
    /// </summary>
    public static class Sputtnik
    {
        public static long ConvertIntPtr64(ref IntPtr ptr, object value)
        {
            ptr = new IntPtr(Convert.ToInt64(value));
            return ptr.ToInt64();
        }
        public static long ConvertIntPtr64(ref IntPtr ptr) { return ptr.ToInt64(); }
    }

    public static class CoreAlgorithms
    {
        public static long ToInt64(IntPtr ptr) { return ptr.ToInt64(); }
    }

    public static class DialogBoxEx
    {
        public static InputBoxExResult InputBoxEx(string prompt, string title, string defaultText, InputBoxExValidatingHandler validator)
        {
            return Sputnik.InputBoxEx.Show(prompt, title, defaultText, validator);
        }
    }

    /// <summary>
    /// The named texts of the English locale.
    /// </summary>
    public static class Compatibility
    {
        public sealed class Locale
        {
            public string GUI_SET_PROP_NAME { get { return "GUI_SET_PROP_NAME"; } }
        }

        public static Locale getEnglishLocale() { return new Locale(); }
    }
}
