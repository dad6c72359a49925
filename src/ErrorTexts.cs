using System;
using System.Linq;

namespace Sputnik
{
    // Builders of the built-in functions' error messages, and the named texts they use (each named
    // text holds its own name).

    public static class AUX
    {
        /// <summary>
        /// A format with {0}-style places gets the arguments; anything else is joined with them.
        /// </summary>
        public static string mySprintf(string format, params object[] args)
        {
            // Any brace sends the text to string.Format, so a literal brace must be doubled ({{).
            // ("a{0}", 5) gives "a5" and ("x=", 5) gives "x=5".
            return format.Contains("{") ? string.Format(format, args) : format + string.Concat(args);
        }
    }

    public static class STACKError
    {
        /// <summary>
        /// This is the same call as STACKPanic.PANIC, so the two behave alike.
        /// </summary>
        public static void stackErr(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
    }

    public static class STACKPanic
    {
        public static void PANIC(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
    }

    public static class STATIC_CLASS
    {
        public static string SEPARATE_BY_COMMA(params string[] parts) { return string.Join(", ", parts); }
    }

    public static class Utilities
    {
        public static string ExpectedFunctionParameters(Type function, string text) { return function.Name + ": " + text; }
    }

    public static class TextManager
    {
        /// <summary>
        /// Builds "typeName: key"; the key is written as it stands, not looked up.
        /// </summary>
        public static string get(string typeName, string key) { return typeName + ": " + key; }
    }

    public static class CV
    {
        public static string ShowName(COREFunction function, params string[] parts) { return function.Name + ": " + string.Concat(parts); }
        /// <summary>
        /// Takes any object; SetValueAny decides the stored type.
        /// </summary>
        public static SputnikValue int2sv(object value) { SputnikValue sv = new SputnikValue(); sv.SetValueAny(value); return sv; }
    }

    public static class GeneralUtils
    {
        public static string captionString(COREFunction function) { return function.Name; }
    }

    public static class MyErrors
    {
        public enum ERROR_ENUM { PARSE_FAILED }
        public static string USAGE(string name, string text) { return name + ": " + text; }
        /// <summary>
        /// Gives the member name, for example "PARSE_FAILED".
        /// </summary>
        public static string ERROR_STR_ENUM(ERROR_ENUM error) { return error.ToString(); }
    }

    /// <summary>
    /// A function's error: its name and the message.
    /// </summary>
    public sealed class Fault
    {
        private readonly string name;
        private readonly string text;
        public Fault(string name, string text) { this.name = name; this.text = text; }
        public override string ToString() { return name + ": " + text; }
        /// <summary>
        /// Extra parts are appended to the text with no separator: ("f", "bad ", "x") gives "f: bad
        /// x".
        /// </summary>
        public Fault(string name, string text, params string[] more) : this(name, text + string.Concat(more)) { }
    }

    public static class myNames
    {
        public const string sputCrypto = "sputCrypto";
        public static string fmtErr(string name, string text) { return name + ": " + text; }
        public static string SputnikErr(params string[] parts) { return string.Concat(parts); }
        /// <summary>
        /// An empty string gives false. char.IsLetter counts letters of every script, not only
        /// ASCII.
        /// </summary>
        public static bool isalpha(string s) { return s.Length > 0 && s.All(char.IsLetter); }
        /// <summary>
        /// An empty string gives false here too.
        /// </summary>
        public static bool isspace(string s) { return s.Length > 0 && s.All(char.IsWhiteSpace); }
        public static string reverse(string s) { char[] c = s.ToCharArray(); Array.Reverse(c); return new string(c); }
        /// <summary>
        /// Only the last character changes, using the current culture's upper case; "" comes back
        /// unchanged.
        /// </summary>
        public static string ucLast(string s) { return s.Length == 0 ? s : s.Substring(0, s.Length - 1) + char.ToUpper(s[s.Length - 1]); }
        /// <summary>
        /// Removes every leading and trailing quote of either kind, not only a matching pair: 'a"
        /// gives a.
        /// </summary>
        public static string stripQuotes(string s) { return s.Trim('"', '\''); }
    }

    public static class GeneralErrors
    {
        public const string MSG_BAD_ARGS = "MSG_BAD_ARGS";
    }

    public static class DEFAULT_STRINGS
    {
        public const string DEFAULT_WRONG_PARAM_COUNT_ERROR = "DEFAULT_WRONG_PARAM_COUNT_ERROR";
        public const string DEFAULT_WRONG_ZERO_ERROR = "DEFAULT_WRONG_ZERO_ERROR";
    }

    public static class Values
    {
        public const string mspeer = "mspeer";
    }

    public static class MagicStrings
    {
        public const string FUNC_PROCESS_LIST = "FUNC_PROCESS_LIST";
        public const string INCLUDE_ERR_FILE_E = "INCLUDE_ERR_FILE_E";
        public const string INCLUDE_ERR_FILE_S = "INCLUDE_ERR_FILE_S";
        public const string INCLUDE_PARSE_FAILED_S = "INCLUDE_PARSE_FAILED_S";
        public const string PRINT_ERR_ARGS = "PRINT_ERR_ARGS";
        public const string PRINT_TYPE_ARRAY = "PRINT_TYPE_ARRAY";
        public const string PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX = "PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX";
        public const string PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIX = "PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIX";
        public const string PRINT_TYPE_CHAR = "PRINT_TYPE_CHAR";
        public const string PRINT_TYPE_DOUBLE = "PRINT_TYPE_DOUBLE";
        public const string PRINT_TYPE_FLOAT = "PRINT_TYPE_FLOAT";
        public const string PRINT_TYPE_INT8 = "PRINT_TYPE_INT8";
        public const string PRINT_TYPE_INT16 = "PRINT_TYPE_INT16";
        public const string PRINT_TYPE_INT32 = "PRINT_TYPE_INT32";
        public const string PRINT_TYPE_INT64 = "PRINT_TYPE_INT64";
        public const string PRINT_TYPE_OBJECT = "PRINT_TYPE_OBJECT";
        public const string PRINT_TYPE_REFERENCE = "PRINT_TYPE_REFERENCE";
        public const string PRINT_TYPE_STRING = "PRINT_TYPE_STRING";
        public const string PRINT_TYPE_UINT8 = "PRINT_TYPE_UINT8";
        public const string PRINT_TYPE_UINT16 = "PRINT_TYPE_UINT16";
        public const string PRINT_TYPE_UINT32 = "PRINT_TYPE_UINT32";
        public const string PRINT_TYPE_UINT64 = "PRINT_TYPE_UINT64";
    }
}
