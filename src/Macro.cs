/*
 * Turns the text of a macro token into a script value. The constructor reads the token once. Names
 * after a "con", "fg_" or "obj_" prefix are looked up in the WinForms key codes, the console
 * colours or three of the program's own enums. Any other name, or a prefixed name whose lookup
 * fails, goes through a fixed switch. Constants are passed to mySV there and then, while names
 * whose value changes over time only record a macroType and set GenerateValue. GetSV then either
 * fills mySV fresh on each call or hands out a copy of the stored constant; Build passes that
 * result on to the return structure, and FreeMEM releases the copy.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using bsn.GoldParser.Semantic;

#endregion

namespace Sputnik
{
    /// <summary>
    /// Binds the class to the grammar's Macro terminal, so the parser's semantic layer builds an
    /// instance for each Macro token and passes the token text to the constructor.
    /// </summary>
    [TerminalAttribute("Macro")]
    public sealed class Macro : Computable
    {
        /// <summary>
        /// Holds the value set by the constructor for constant macros, or the value last produced
        /// by GetSV for generated ones; for generated macros GetSV returns this object itself.
        /// </summary>
        private SputnikValue mySV;
        /// <summary>
        /// Receives a copy of mySV on each GetSV call for non-generated macros, so callers get a
        /// separate object from the stored constant; FreeMEM frees only this one.
        /// </summary>
        private SputnikValue mySVTmp;
        /// <summary>
        /// Token text after its first character, lowercased; it is what the prefix tests and the
        /// switch read.
        /// </summary>
        private String value;
        /// <summary>
        /// When true, GetSV computes the value anew on each call from macroType instead of copying
        /// mySV. The constructor sets it true only in the cases that also set macroType.
        /// </summary>
        public bool GenerateValue;
        /// <summary>
        /// Chooses the live value GetSV computes; stays NONE for constant macros and for names a
        /// prefix lookup resolves.
        /// </summary>
        public MacroType macroType;
        /// <summary>
        /// The token must hold at least one character, since Substring(1) throws on an empty
        /// string. A one-character token leaves an empty name, which fails every prefix test and
        /// reaches the default case of the switch as "@".
        /// </summary>
        public Macro(String value)
        {
            // The first character is dropped and the rest is lowercased. The prefix tests compare
            // this stored text; the switch compares it as "@" plus the upper-cased name.
            this.value = value.Substring(1).ToLower();
            // Both start as SputnikValue(""), so a live macro's mySV holds empty text until GetSV
            // first runs.
            mySV = new SputnikValue("");
            mySVTmp = new SputnikValue("");
            GenerateValue = false;
            macroType = MacroType.NONE;
            // Set by a successful prefix lookup. If it is still false afterwards, the name is
            // tried in the switch, so a prefixed name not found in its enum, such as "conxyz",
            // ends in the unknown-macro error unless the switch lists it.
            bool found = false;
            // Key names: the text after "con" is compared with the names of Keys values and the
            // matching numeric code is stored. For "@conA" the name is "a", which matches Keys.A,
            // so 65 is passed to mySV.Add.
            if (this.value.Length > 3 && this.value.StartsWith("con"))
            {
                string item1 = this.value.Substring(3);
                // Keys.OemClear is 254, so both bounds agree and codes 0 through 253 are tried in
                // ascending order; the first code whose name matches wins.
                for (int i = 0; i < 254 || i < (int) Keys.OemClear; ++i)
                {
                    // Keys is a flags enum, so a code can print as several names joined by commas;
                    // each part is trimmed and compared separately. The break leaves only this
                    // inner loop, which is why found is checked right after it.
                    foreach (String str in ((Keys) i).ToString().ToLower().Split(','))
                    {
                        if (item1 == str.Trim())
                        {
                            mySV.Add(i);
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }
            else if (this.value.Length > 0 && this.value.StartsWith("fg_"))
            {
                // Console colours: the text after "fg_" is compared with the ConsoleColor names
                // and the matching number from 0 to 15 is stored, so "@fg_red" gives 12. A bare
                // "fg_" leaves item1 empty, matches no colour and goes on to the switch.
                var item1 = this.value.Substring(3);
                for (int i = 0; i <= 15; ++i)
                {
                    // Enum.GetName is given the loop index; ConsoleColor defines a name for each
                    // of 0 to 15, so the lowercased name is always available here.
                    if (item1 == System.Enum.GetName(typeof (ConsoleColor), i).ToLower())
                    {
                        mySV.Add(i);
                        found = true;
                        break;
                    }
                }
            }
            else if (this.value.Length > 4 && this.value.StartsWith("obj_"))
            {
                // Object type names: item1 is compared with the names of GUIObjectType values 0 to
                // 18, then SVType 0 to 14, then SVObjType 0 to 13, and the index is stored on a
                // match. The three loops run in turn with nothing between them, so a name found in
                // more than one of these enums is passed to Add once for each enum that has it,
                // and found stays true once any loop matches.
                string item1 = this.value.Substring(4);
                int i;
                for (i = 0; i < 19; ++i)
                {
                    if (item1 == ((GUIObjectType) i).ToString().ToLower())
                    {
                        mySV.Add(i);
                        found = true;
                        break;
                    }
                }
                for (i = 0; i < 15; ++i)
                {
                    // The index is cast to Byte before SVType, as it is for SVObjType below; for 0
                    // to 14 the cast keeps the value unchanged.
                    if (item1 == ((SVType) ((Byte) i)).ToString().ToLower())
                    {
                        mySV.Add(i);
                        found = true;
                        break;
                    }
                }
                for (i = 0; i < 14; ++i)
                {
                    if (item1 == ((SVObjType) ((Byte) i)).ToString().ToLower())
                    {
                        mySV.Add(i);
                        found = true;
                        break;
                    }
                }
            }
            // Reached when no prefix applied or its lookup found nothing. Every case below stores
            // either a constant or a live type and returns at once.
            if (!found)
            {
                switch ("@" + this.value.ToUpper())
                {
                    // Type names map to fixed numbers passed to mySV.Add, and several names share
                    // one: T_INT16 and T_SHORT both give 3, and T_NULL and T_ARRAY both give 0.
                    // GenerateValue is already false from the start of the constructor, so these
                    // assignments leave it as it was.
                    case "@T_NULL":
                        mySV.Add(0);
                        GenerateValue = false;
                        return;
                    case "@T_BYTE":
                        mySV.Add(1);
                        GenerateValue = false;
                        return;
                    case "@T_SBYTE":
                        mySV.Add(2);
                        GenerateValue = false;
                        return;
                    case "@T_INT16":
                        mySV.Add(3);
                        GenerateValue = false;
                        return;
                    case "@T_SHORT":
                        mySV.Add(3);
                        GenerateValue = false;
                        return;
                    case "@T_UINT16":
                        mySV.Add(128);
                        GenerateValue = false;
                        return;
                    case "@T_INT32":
                        mySV.Add(4);
                        GenerateValue = false;
                        return;
                    case "@T_INT":
                        mySV.Add(8);
                        GenerateValue = false;
                        return;
                    case "@T_UINT32":
                        mySV.Add(32);
                        GenerateValue = false;
                        return;
                    case "@T_UINT":
                        mySV.Add(2);
                        GenerateValue = false;
                        return;
                    case "@T_ARRAY":
                        mySV.Add(0);
                        GenerateValue = false;
                        return;
                    case "@T_PTR":
                        mySV.Add(1024);
                        GenerateValue = false;
                        return;
                    case "@T_LONG":
                        mySV.Add(64);
                        GenerateValue = false;
                        return;
                    case "@T_CHAR":
                        mySV.Add(1);
                        GenerateValue = false;
                        return;
                    case "@T_FLOAT":
                        mySV.Add(512);
                        GenerateValue = false;
                        return;
                    case "@T_DWORD":
                        mySV.Add(16);
                        GenerateValue = false;
                        return;
                    case "@T_DOUBLE":
                        mySV.Add(256);
                        GenerateValue = false;
                        return;
                    case "@T_COM_OBJ":
                        mySV.Add(1048576);
                        GenerateValue = false;
                        return;
                    case "@T_WIN_PTR":
                        mySV.Add(4194304);
                        GenerateValue = false;
                        return;
                    case "@T_WIN_DWORD":
                        mySV.Add(2097152);
                        GenerateValue = false;
                        return;
                    // LST_ names also map to fixed numbers, and these overlap with the T_ values;
                    // for example LST_INT and T_BYTE both give 1.
                    case "@LST_NULL":
                        mySV.Add(0);
                        GenerateValue = false;
                        return;
                    case "@LST_HSV":
                        mySV.Add(8388608);
                        GenerateValue = false;
                        return;
                    case "@LST_ALIAS":
                        mySV.Add(16777216);
                        GenerateValue = false;
                        return;
                    case "@LST_INT":
                        mySV.Add(1);
                        GenerateValue = false;
                        return;
                    case "@LST_UINT":
                        mySV.Add(2);
                        GenerateValue = false;
                        return;
                    case "@LST_STR":
                        mySV.Add(0);
                        GenerateValue = false;
                        return;
                    case "@LST_CHAR":
                        mySV.Add(8);
                        GenerateValue = false;
                        return;
                    case "@LST_LONG":
                        mySV.Add(4);
                        GenerateValue = false;
                        return;
                    // These five cases store a number without touching GenerateValue, which keeps
                    // the false it got at the start, so they behave like the other constants.
                    case "@DIR":
                        mySV.Add(0);
                        return;
                    case "@FILE":
                        mySV.Add(4);
                        return;
                    case "@SYS":
                        mySV.Add(2);
                        return;
                    case "@PROC":
                        mySV.Add(1);
                        return;
                    case "@REG_KEY":
                        mySV.Add(3);
                        return;
                    // Separator and newline text comes from Path and Environment of the running
                    // platform, read once at construction. On Windows DIR_SEP gives a backslash
                    // and PATH_SEP a semicolon.
                    case "@PATH_SEP":
                        mySV.Add(Path.PathSeparator.ToString());
                        GenerateValue = false;
                        return;
                    case "@VOL_SEP":
                        mySV.Add(Path.VolumeSeparatorChar.ToString());
                        GenerateValue = false;
                        return;
                    case "@DIR_SEP":
                        mySV.Add(Path.DirectorySeparatorChar.ToString());
                        GenerateValue = false;
                        return;
                    case "@ALT_SEP":
                        mySV.Add(Path.AltDirectorySeparatorChar.ToString());
                        GenerateValue = false;
                        return;
                    case "@NEW_LINE":
                        mySV.Add(Environment.NewLine);
                        GenerateValue = false;
                        return;
                    // The invalid characters are gathered into one string in the order the
                    // returned array lists them; the list only serves to build the char array for
                    // the string constructor.
                    case "@INV_PATH_CHARS":
                        var pathChars = new List<char>();
                        foreach (char item in Path.GetInvalidPathChars())
                        {
                            pathChars.Add(item);
                        }
                        mySV.Add(new string(pathChars.ToArray()));
                        GenerateValue = false;
                        return;
                    case "@INV_FILE_CHARS":
                        var fileChars = new List<char>();
                        foreach (char item in Path.GetInvalidFileNameChars())
                        {
                            fileChars.Add(item);
                        }
                        mySV.Add(new string(fileChars.ToArray()));
                        GenerateValue = false;
                        return;
                    // The WinFuncs values are read when the macro is constructed, not each time it
                    // is evaluated.
                    case "@SW_ENABLE":
                        mySV.Add(WinFuncs.SW_ENABLE);
                        GenerateValue = false;
                        return;
                    case "@SW_DISABLE":
                        mySV.Add(WinFuncs.SW_DISABLE);
                        GenerateValue = false;
                        return;
                    // Result codes are fixed numbers and some share a value; RC_INV_CALL gives 3,
                    // the same number as the second case in this group.
                    case "@RC_SUCCESS":
                        mySV.Add(0);
                        GenerateValue = false;
                        return;
                    case "@RC_FAISLED":
                        mySV.Add(3);
                        GenerateValue = false;
                        return;
                    case "@RC_ERROR":
                        mySV.Add(6);
                        GenerateValue = false;
                        return;
                    case "@RC_FAIL":
                        mySV.Add(9);
                        GenerateValue = false;
                        return;
                    case "@RC_WARNING":
                        mySV.Add(5);
                        GenerateValue = false;
                        return;
                    case "@RC_INFO":
                        mySV.Add(10);
                        GenerateValue = false;
                        return;
                    case "@RC_INV_CALL":
                        mySV.Add(3);
                        GenerateValue = false;
                        return;
                    case "@RC_INV_ACCESS":
                        mySV.Add(8);
                        GenerateValue = false;
                        return;
                    case "@RC_INV_HANDLE":
                        mySV.Add(4);
                        GenerateValue = false;
                        return;
                    case "@RC_INV_ARGS":
                        mySV.Add(7);
                        GenerateValue = false;
                        return;
                    case "@RC_INV_DATA":
                        mySV.Add(2);
                        GenerateValue = false;
                        return;
                    case "@RC_ACCESS_VIOLATION":
                        mySV.Add(1);
                        GenerateValue = false;
                        return;
                    // Numeric limits. The C# type of each literal decides which Add overload runs:
                    // 65535, -32768, -2147483648, 32767 and 2147483647 are int;
                    // 9223372036854775807 and long.MinValue are long; 4294967295ul and
                    // 18446744073709551615 are ulong.
                    case "@HT_UINT16":
                        mySV.Add(65535);
                        return;
                    case "@HT_INT16":
                        mySV.Add(-32768);
                        return;
                    case "@HT_INT32":
                        mySV.Add(-2147483648);
                        return;
                    case "@HT_INT64":
                        mySV.Add(long.MinValue);
                        return;
                    case "@HT_INT16P":
                        mySV.Add(32767);
                        return;
                    case "@HT_INT32P":
                        mySV.Add(2147483647);
                        return;
                    case "@HT_INT64P":
                        mySV.Add(9223372036854775807);
                        return;
                    case "@HT_UINT32":
                        mySV.Add(4294967295ul);
                        return;
                    case "@HT_UINT64":
                        mySV.Add(18446744073709551615);
                        return;
                    // double.Epsilon is the smallest positive double, about 4.9E-324, not the most
                    // negative one; HT_DOUBLE_MIN_VAL gives that through double.MinValue. The
                    // float cases below follow the same split, with float.Epsilon about 1.4E-45.
                    case "@HT_DOUBLE_MIN":
                        mySV.Add(double.Epsilon);
                        return;
                    case "@HT_DOUBLE_MAX":
                        mySV.Add(double.MaxValue);
                        return;
                    case "@HT_DOUBLE_MIN_VAL":
                        mySV.Add(double.MinValue);
                        return;
                    case "@HT_DOUBLE_NAN":
                        mySV.Add(double.NaN);
                        return;
                    case "@HT_DOUBLE_NEG_INFINITY":
                        mySV.Add(double.NegativeInfinity);
                        return;
                    case "@HT_DOUBLE_POS_INFINITY":
                        mySV.Add(double.PositiveInfinity);
                        return;
                    case "@HT_FLOAT_MIN":
                        mySV.Add(float.Epsilon);
                        return;
                    case "@HT_FLOAT_MAX":
                        mySV.Add(float.MaxValue);
                        return;
                    case "@HT_FLOAT_MIN_VAL":
                        mySV.Add(float.MinValue);
                        return;
                    case "@HT_FLOAT_NAN":
                        mySV.Add(float.NaN);
                        return;
                    case "@HT_FLOAT_NEG_INFINITY":
                        mySV.Add(float.NegativeInfinity);
                        return;
                    case "@HT_FLOAT_POS_INFINITY":
                        mySV.Add(float.PositiveInfinity);
                        return;
                    // From here on most names set only macroType and GenerateValue and leave mySV
                    // as the empty text from the start, so their value is worked out in GetSV at
                    // each use rather than fixed at parse time.
                    case "@COMPILED":
                        macroType = MacroType.COMPILED;
                        GenerateValue = true;
                        return;
                    case "@CONSOLE_VISIBLE":
                        macroType = MacroType.CONSOLEVISIBLE;
                        GenerateValue = true;
                        return;
                    case "@GUI":
                        macroType = MacroType.GUI;
                        GenerateValue = true;
                        return;
                    case "@NL":
                        macroType = MacroType.NL;
                        GenerateValue = true;
                        return;
                    case "@MACHINE_NAME":
                        macroType = MacroType.MACHINENAME;
                        GenerateValue = true;
                        return;
                    case "@USER":
                        macroType = MacroType.USER;
                        GenerateValue = true;
                        return;
                    case "@TICK_COUNT":
                        macroType = MacroType.TICKCOUNT;
                        GenerateValue = true;
                        return;
                    case "@SYSDIR":
                        macroType = MacroType.SYSDIR;
                        GenerateValue = true;
                        return;
                    case "@WINDIR":
                        macroType = MacroType.WINDIR;
                        GenerateValue = true;
                        return;
                    case "@EXE_DIR":
                        macroType = MacroType.EXEDIR;
                        GenerateValue = true;
                        return;
                    case "@TEMP_DIR":
                        macroType = MacroType.TEMPDIR;
                        GenerateValue = true;
                        return;
                    case "@CURDIR":
                        macroType = MacroType.CURDIR;
                        GenerateValue = true;
                        return;
                    case "@DOMAIN":
                        macroType = MacroType.DOMAIN;
                        GenerateValue = true;
                        return;
                    case "@COMMON_FILES_DIR":
                        macroType = MacroType.COMMONFILESDIR;
                        GenerateValue = true;
                        return;
                    case "@DESKTOP_HEIGHT":
                        macroType = MacroType.DESKTOPHEIGHT;
                        GenerateValue = true;
                        return;
                    case "@DESKTOP_WIDTH":
                        macroType = MacroType.DESKTOPWIDTH;
                        GenerateValue = true;
                        return;
                    case "@TIME":
                        macroType = MacroType.TIME;
                        GenerateValue = true;
                        return;
                    case "@TICKS":
                        macroType = MacroType.TICKS;
                        GenerateValue = true;
                        return;
                    case "@MSEC":
                        macroType = MacroType.MSEC;
                        GenerateValue = true;
                        return;
                    case "@SEC":
                        macroType = MacroType.SEC;
                        GenerateValue = true;
                        return;
                    case "@MIN":
                        macroType = MacroType.MIN;
                        GenerateValue = true;
                        return;
                    case "@HOUR":
                        macroType = MacroType.HOUR;
                        GenerateValue = true;
                        return;
                    case "@MDAY":
                        macroType = MacroType.MDAY;
                        GenerateValue = true;
                        return;
                    case "@MON":
                        macroType = MacroType.MON;
                        GenerateValue = true;
                        return;
                    case "@YDAY":
                        macroType = MacroType.YDAY;
                        GenerateValue = true;
                        return;
                    case "@WDAY":
                        macroType = MacroType.WDAY;
                        GenerateValue = true;
                        return;
                    case "@YEAR":
                        macroType = MacroType.YEAR;
                        GenerateValue = true;
                        return;
                    // INV_CALL is a constant 0 even though it sits among the live cases; it does
                    // not set GenerateValue.
                    case "@INV_CALL":
                        mySV.Add(0);
                        return;
                    case "@ARGS":
                        macroType = MacroType.ARGS;
                        GenerateValue = true;
                        return;
                    case "@REGEX_GROUP_COUNT":
                        macroType = MacroType.REGEX_GROUP_COUNT;
                        GenerateValue = true;
                        return;
                    case "@DATETIMENOW":
                        macroType = MacroType.DATETIMENOW;
                        GenerateValue = true;
                        return;
                    // An unknown name is reported through the parser's error method with the
                    // lowercased text. If that call returns, the macro keeps its empty mySV and
                    // GenerateValue false, so GetSV hands out a copy of that empty value.
                    default:
                        Parser.Instance.Error("Unknown macro '" + this.value + "'");
                        return;
                }
            }
        }

        /// <summary>
        /// Lets callers tell that this node is a macro without testing its type.
        /// </summary>
        public override ComputableType cType
        {
            get { return ComputableType.MACRO; }
        }

        /// <summary>
        /// Passes the result of GetSV to RS.sv.Copy; mystack is handed through so that ARGS can
        /// look up the argument variable for the current stack.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Copy(GetSV(mystack));
        }

        /// <summary>
        /// Frees only mySVTmp, the object GetSV hands out for constants; mySV, which holds the
        /// stored constant, is left as it is.
        /// </summary>
        public override void FreeMEM()
        {
            mySVTmp.Free();
        }

        /// <summary>
        /// Live macros are produced into mySV and returned directly, so every use of one Macro node
        /// shares that object and each call passes a new value to it. Constants, and any macroType
        /// without a case here, fall through to the copy at the end.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {
            if (GenerateValue)
            {
                switch (macroType)
                {
                    case MacroType.DESKTOPHEIGHT:
                        // Screen.GetBounds(Point.Empty) gives the bounds of the screen that holds
                        // point (0, 0), so with several monitors this is that screen's height, not
                        // that of the whole desktop; the width case below works the same way.
                        mySV.Add(Screen.GetBounds(Point.Empty).Height);
                        return mySV;
                    case MacroType.DESKTOPWIDTH:
                        mySV.Add(Screen.GetBounds(Point.Empty).Width);
                        return mySV;
                    case MacroType.TICKCOUNT:
                        // Environment.TickCount counts milliseconds since system start in an int,
                        // so it wraps to negative after about 24.9 days.
                        mySV.Add(Environment.TickCount);
                        return mySV;
                    case MacroType.USER:
                        mySV.Add(Environment.UserName);
                        return mySV;
                    case MacroType.NL:
                        mySV.Add(Environment.NewLine);
                        return mySV;
                    case MacroType.MACHINENAME:
                        mySV.Add(Environment.MachineName);
                        return mySV;
                    case MacroType.TEMPDIR:
                        mySV.Add(Path.GetTempPath());
                        return mySV;
                    case MacroType.EXEDIR:
                        mySV.Add(AppDomain.CurrentDomain.BaseDirectory);
                        return mySV;
                    case MacroType.CURDIR:
                        mySV.Add(Environment.CurrentDirectory);
                        return mySV;
                    case MacroType.COMMONFILESDIR:
                        mySV.Add(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
                        return mySV;
                    case MacroType.WINDIR:
                        mySV.Add(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
                        return mySV;
                    case MacroType.SYSDIR:
                        mySV.Add(Environment.GetFolderPath(Environment.SpecialFolder.System));
                        return mySV;
                    case MacroType.DOMAIN:
                        mySV.Add(Environment.UserDomainName);
                        return mySV;
                    case MacroType.COMPILED:
                        // Gives 1 or 0 from Program.COMPILED; the GUI and CONSOLEVISIBLE cases
                        // below follow the same 1 or 0 form.
                        if (Program.COMPILED)
                        {
                            mySV.Add(1);
                        }
                        else
                        {
                            mySV.Add(0);
                        }
                        return mySV;
                    case MacroType.GUI:
                        if (Program.GuiEnabled)
                        {
                            mySV.Add(1);
                        }
                        else
                        {
                            mySV.Add(0);
                        }
                        return mySV;
                    case MacroType.CONSOLEVISIBLE:
                        mySV.Add(Program.ConsoleVisible ? 1 : 0);
                        return mySV;
                    case MacroType.ARGS:
                        // Looks up the script's argument variable in any scope for the given
                        // stack; when it exists, that variable's own SputnikValue is returned
                        // rather than mySV.
                        SputnikValue tmp = VariableTable.GetSV(VarScope.ANY, FuncArgs.ARGUMENTS_IDENTIFIER, mystack);
                        if (tmp != null)
                        {
                            return tmp;
                        }
                        // With no argument variable, mySV is cleared and its list emptied, so ARGS
                        // carries nothing left over from an earlier call.
                        mySV.Clear();
                        mySV.AsList().Clear();
                        return mySV;
                    case MacroType.TICKS:
                        // DateTime.Now is local time and is read separately in each case, so using
                        // SEC and MIN in one expression can straddle a minute boundary.
                        mySV.Add(DateTime.Now.Ticks);
                        return mySV;
                    case MacroType.MSEC:
                        mySV.Add(DateTime.Now.Millisecond);
                        return mySV;
                    case MacroType.SEC:
                        mySV.Add(DateTime.Now.Second);
                        return mySV;
                    case MacroType.MIN:
                        mySV.Add(DateTime.Now.Minute);
                        return mySV;
                    case MacroType.HOUR:
                        mySV.Add(DateTime.Now.Hour);
                        return mySV;
                    case MacroType.MDAY:
                        mySV.Add(DateTime.Now.Day);
                        return mySV;
                    case MacroType.MON:
                        mySV.Add(DateTime.Now.Month);
                        return mySV;
                    case MacroType.WDAY:
                        // DayOfWeek counts from Sunday as 0 to Saturday as 6.
                        mySV.Add((int) DateTime.Now.DayOfWeek);
                        return mySV;
                    case MacroType.YDAY:
                        mySV.Add(DateTime.Now.DayOfYear);
                        return mySV;
                    case MacroType.YEAR:
                        mySV.Add(DateTime.Now.Year);
                        return mySV;
                    case MacroType.TIME:
                        // TIME fills mySV with a ten-entry list of the current local time, in the
                        // order ConvertDateTimeToArray sets.
                        ConvertDateTimeToArray(DateTime.Now, mySV);
                        return mySV;
                    case MacroType.DATETIMENOW:
                        // DateTime.ToString with no format uses the current culture, so the layout
                        // of this text differs between machines.
                        mySV.Add(DateTime.Now.ToString());
                        return mySV;
                    case MacroType.REGEX_GROUP_COUNT:
                        // RegexCommon.GroupCount is read at call time, so the result follows
                        // whatever regex work ran last.
                        mySV.Add(RegexCommon.GroupCount);
                        return mySV;
                }
            }
            // Constant path: the caller receives mySVTmp, so the stored constant in mySV is not
            // handed out itself.
            mySVTmp.Copy(mySV);
            return mySVTmp;
        }

        /// <summary>
        /// Clears theSV and fills its list with ten SputnikValues in fixed order: index 0
        /// millisecond, 1 second, 2 minute, 3 hour, 4 weekday with Sunday as 0, 5 day of month, 6
        /// month, 7 day of year, 8 year, 9 ticks. For a time of 14:05:09.250, indexes 0 to 3 hold
        /// 250, 9, 5 and 14. Being public and static, it works on any SputnikValue passed in, not
        /// only mySV.
        /// </summary>
        public static void ConvertDateTimeToArray(DateTime theTime, SputnikValue theSV)
        {
            theSV.Clear();
            SVList array = theSV.AsList();
            // Both theSV and its list are cleared, so entries from an earlier call cannot remain
            // in front of the new ten.
            array.Clear();
            array.Add(new SputnikValue(theTime.Millisecond));
            array.Add(new SputnikValue(theTime.Second));
            array.Add(new SputnikValue(theTime.Minute));
            array.Add(new SputnikValue(theTime.Hour));
            array.Add(new SputnikValue((int) theTime.DayOfWeek));
            array.Add(new SputnikValue(theTime.Day));
            array.Add(new SputnikValue(theTime.Month));
            array.Add(new SputnikValue(theTime.DayOfYear));
            array.Add(new SputnikValue(theTime.Year));
            // Ticks are a long count of 100-nanosecond intervals, while the other nine entries are
            // ints.
            array.Add(new SputnikValue(theTime.Ticks));
        }
    }
}
