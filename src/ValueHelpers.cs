using System.Collections.Generic;

namespace Sputnik
{
    // Helpers through which the built-in functions read their parameters and set their results.

    public static class U
    {
        /// <summary>
        /// These helpers only evaluate or convert values. Several of them, across the classes
        /// below, do the same thing under different names.
        /// </summary>
        public static SputnikValue asObjRef(Computable c, STACK mystack) { return c.GetSV(mystack); }
        public static string getStr(SputnikValue sv) { return (string)sv; }
        public static int getInt(SputnikValue sv) { return (int)sv; }
        public static double getDbl(SputnikValue sv) { return (double)sv; }
        public static SVObject getObject(SputnikValue sv) { return sv.GetObject(); }
        /// <summary>
        /// A null object gives null instead of throwing.
        /// </summary>
        public static object getObjRef(SVObject obj) { return obj == null ? null : obj.oVal; }
        /// <summary>
        /// A null object gives SVObjType.ERROR.
        /// </summary>
        public static SVObjType getObjType(SVObject obj) { return obj == null ? SVObjType.ERROR : obj.Type; }
        public static SVType getSVType(SputnikValue sv) { return sv.TYPE(); }
        public static SVList getSVList(SputnikValue sv) { return sv.GetArray(); }
        public static SputnikValue newSV(object value) { SputnikValue sv = new SputnikValue(); sv.SetValueAny(value); return sv; }
        public static void setInt(SputnikValue sv, int value) { sv.SetValueINT32(value); }
        public static void setDbl(SputnikValue sv, double value) { sv.SetValueDOUBLE(value); }
        public static void setStr(SputnikValue sv, string value) { sv.SetValueSTRING(value); }
        /// <summary>
        /// Empty reinitializes the value before making it an array. ResetARRAY(sv) only makes it an
        /// array.
        /// </summary>
        public static void Empty(SputnikValue sv) { sv.ReInit(); sv.SetValueArray(); }
        public static void ResetARRAY(SputnikValue sv) { sv.SetValueArray(); }
        public static void InsertItem(SVList list, string key, SputnikValue sv) { list.SetKey(key, sv); }
        public static string CharArrayToString(char[] chars) { return new string(chars); }
        /// <summary>
        /// This clears the list in place, so every holder of that list sees it emptied.
        /// </summary>
        public static void ResetARRAY(SVList list) { list.Clear(); }
    }

    public static class COREAccess
    {
        public static SputnikValue Compute(Computable c, STACK mystack) { return c.GetSV(mystack); }
        /// <summary>
        /// This raises a script exception of eTYPE with eMSG through ThrowException.
        /// </summary>
        public static void STACK_push(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
        public static SVList GetArray(SputnikValue sv) { return sv.GetArray(); }
        public static SVType GetSVType(SputnikValue sv) { return sv.TYPE(); }
        public static void SetString(SputnikValue sv, string value) { sv.SetValueSTRING(value); }
        public static void CreateArray(SputnikValue sv) { sv.SetValueArray(); }
        public static SVList CloneArray(SputnikValue sv) { return sv.GetArray().CloneList(); }
        public static void AddNewArrayEntry(SVList list, SputnikValue sv) { list.Push(sv); }
        public static List<SputnikValue> GetArrayItems(SVList list) { return list.GetARRAY(); }
        public static Dictionary<string, SputnikValue> GetArrayMap(SVList list) { return list.GetHASH(); }
        public static SVList CloneArray(SVList list) { return list.CloneList(); }
    }

    public static class core
    {
        public static SputnikValue up(Computable c, STACK mystack) { return c.GetSV(mystack); }
        public static string toStr(SputnikValue sv) { return (string)sv; }
        public static int toInt(SputnikValue sv) { return (int)sv; }
        public static SVType getVariableType(SputnikValue sv) { return sv.TYPE(); }
        public static SVList toList(SputnikValue sv) { return sv.GetArray(); }
        public static bool isObject(SputnikValue sv) { return sv.TYPE() == SVType.OBJECT; }
        public static object toObject(SputnikValue sv) { SVObject obj = sv.GetObject(); return obj == null ? null : obj.oVal; }
        /// <summary>
        /// This reads sv.objType directly, unlike U.getObjType, which reads obj.Type and handles a
        /// null object.
        /// </summary>
        public static SVObjType getObjType(SputnikValue sv) { return sv.objType; }
        public static void toVariable(SputnikValue sv, object value) { sv.SetValueAny(value); }

        /// <summary>
        /// Parses the text as a script and runs it in an interpreter of its own; the variables are
        /// the shared ones, the functions and classes its own.
        /// </summary>
        public static void Compile(SputnikValue sv)
        {
            List<string> lines = new List<string>();
            // Each line gets its '\n' back, so text ending in '\n' adds a final "\n" line. With
            // CRLF text each line keeps its '\r'.
            foreach (string line in ((string)sv).Split('\n'))
                lines.Add(line + "\n");
            // The shared Parser.Instance is used when set. Otherwise a new parser is made for this
            // call only and is not stored.
            Start root = (Parser.Instance ?? new Parser()).Parse("", lines);
            // When parsing gives null, nothing runs and no script error is raised here.
            if (root != null)
                new Interperator().DoScript(false, root, null);
        }
    }

    public static class Scope
    {
        public static SputnikValue parse(Computable c, STACK mystack) { return c.GetSV(mystack); }
    }

    public static class op
    {
        public static SputnikValue PEMDAS(Computable c, STACK mystack) { return c.GetSV(mystack); }
    }

    public static class Functions
    {
        public static SputnikValue GetParamComputable(Computable c, STACK mystack) { return c.GetSV(mystack); }
        public static int GetParamAsInt(SputnikValue sv) { return (int)sv; }
        public static string GetParamAsString(SputnikValue sv) { return (string)sv; }
        /// <summary>
        /// The result is a string value holding text.
        /// </summary>
        public static SputnikValue CreateNoneType(string text) { return new SputnikValue(text); }
        public static void ProcessStatementList(STACK mystack, ref ReturnStruct RS, List<Computable> decls) { mystack.ExecuteDECLS(ref RS, decls); }
    }

    public static class SputnikLib
    {
        public static void SetRetIntVal(SputnikValue sv, int value) { sv.SetValueINT32(value); }
        public static void SetRetDoubleVal(SputnikValue sv, double value) { sv.SetValueDOUBLE(value); }
        public static void InitRet(SputnikValue sv) { sv.SetValueArray(); }
        public static SVList GetRetAsLIST(SputnikValue sv) { return sv.GetArray(); }
        public static void ResetLIST(SVList list) { list.Clear(); }
        /// <summary>
        /// This copies from into sv through CloneSV.
        /// </summary>
        public static void PatchRetAndEvalable(SputnikValue sv, SputnikValue from) { sv.CloneSV(from); }
    }

    public static class myUTILs
    {
        public static class STRINGs
        {
            public static int ParseInt(SputnikValue sv) { return (int)sv; }
            public static long ParseInt64(SputnikValue sv) { return (long)sv; }
            public static byte ParseUChar(SputnikValue sv) { return (byte)sv; }
            public static string PostFixConvert(SputnikValue sv) { return (string)sv; }
        }
    }

    public static class Helper
    {
        public static class HelperString
        {
            /// <summary>
            /// Null counts as empty without being converted.
            /// </summary>
            public static bool isEmpty(SputnikValue sv) { return sv == null || (string)sv == ""; }
            public static string valueString(SputnikValue sv) { return (string)sv; }
        }

        public static class HelperInt
        {
            public static int IntParse(SputnikValue sv) { return (int)sv; }
        }
    }
}
