using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;

using System.Runtime;
using System.Transactions;

using System.Net.Security;
using System.Net.Mail;


namespace Sputnik
{
    /// <summary>
    /// <para>Writes bytes from a specified byte array into a stream. [[<i>params:</i> file, byte[] array]] Returns 1(success) or 0(failure).</para>
    /// </summary>
    public sealed class cfFileSave : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42348); } }

        /// <summary>
        /// <para>Writes bytes from a specified byte array into a stream. [[<i>params:</i> file, byte[] array]] Returns 1(success) or 0(failure).</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,STACK mystack)
        {
            // Exactly two arguments are required: the target file and the data to write; any other
            // count is reported as an error without setting a result.
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 2)
            {
                ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(3352)));
                return;
            }

            try
            {

                // A binary object is written as its raw bytes; any other value is written from its
                // string form.
                string sFile = ScriptHelpers.Holder098.Apply(ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params,0), paramStack));
                SputnikValue VData = ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params,1), paramStack);
                if (ScriptHelpers.InstanceHolder0584.Invoke(VData) == SVType.OBJECT && ScriptHelpers.InstanceHolder1335.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VData)) == SVObjType.BINARY)
                    System.IO.File.WriteAllBytes(sFile, ScriptHelpers.SingletonHolder1113.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VData)));
                else
                ScriptHelpers.SingletonHolder0948.Apply(

                sFile

                , ScriptHelpers.Holder098.Apply(VData));

                ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 1L);

            }
            catch
            {
                // Any exception during the write is reported to the script only as 0; the cause is
                // not kept.
                ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 0L);
            }
        }
    }



    /// <summary>
    /// <para>Reads a filestream. Filestreams typically are obtained from http and text file reading functions. Returns a single string if Params length = 1 or uses the specified delimiter. [[<i>params:</i> filestream, [optional delimiter]]]</para>
    /// </summary>
    public sealed class cfFileReadLines : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42365); } }

        /// <summary>
        /// <para>Reads a filestream. Filestreams typically are obtained from http and text file reading functions. Returns a single string if Params length = 1 or uses the specified delimiter. [[<i>params:</i> filestream, [optional delimiter]]]</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 2)
            {
                if (ScriptHelpers.InstanceHolder0993.Count(Params) != 1)
                {
                    ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                        STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(3491)));
                    return;
                }
            }

            SputnikValue VOut1 = ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 0), paramStack);
            string delim = ScriptHelpers.StringPool.ReadString(42392);
            if (ScriptHelpers.InstanceHolder0993.Count(Params) == 2)
                delim = ScriptHelpers.Holder098.Apply(ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 1), paramStack));

            if (ScriptHelpers.InstanceHolder0584.Invoke(VOut1) == SVType.OBJECT)
            {
                if (ScriptHelpers.InstanceHolder1335.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1)) == SVObjType.FILE)
                {
                    System.IO.FileStream sr = (System.IO.FileStream)ScriptHelpers.SingletonHolder1498.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1));
                    try
                    {
                        ScriptHelpers.SingletonHolder1054.Invoke(sr, 0, System.IO.SeekOrigin.Begin);
                        // The length is end minus position after seeking to the start, so it is
                        // the whole file; the int cast limits this to files under 2 GB.
                        int length = (int)(ScriptHelpers.InstanceHolder125.Invoke(sr) - ScriptHelpers.StaticHolder59.Invoke(sr));
                        char[] buffer = new char[length];
                        byte[] buffer2 = new byte[length];
                        // A single read call is made; if it returns fewer bytes than requested,
                        // the tail of the buffer stays zero and is converted as NUL characters.
                        ScriptHelpers.StaticHolder50.Invoke(sr, buffer2, 0, length);

                        int i = 0;
                        foreach (byte kk in buffer2)
                        {
                            // Each byte becomes one char with the same code (0-255), so multi-byte
                            // encodings such as UTF-8 are not decoded and text above ASCII comes
                            // through as separate characters per byte.
                            buffer[i] = (char)buffer2[i];
                            i++;
                        }

                        string sOut1 = ScriptHelpers.SingletonHolder0657.Apply(buffer);
                        // Each piece produced here becomes one list element after the replacement
                        // below strips a further fixed string from it.
                        string[] s = ScriptHelpers.Holder079.Apply(sOut1, delim);
                        // The return value is reset and turned into a list before filling, so a
                        // caller never sees values left from an earlier call.
                        ScriptHelpers.SingletonHolder0935.Invoke(RS.sv);
                        SVList svl = ScriptHelpers.SingletonHolderTwo.Invoke(RS.sv);
                        ScriptHelpers.CargoHolder.Invoke(svl);
                        foreach (string k in s)
                        {
                            ScriptHelpers.InstanceHolder0553.Invoke(svl, ScriptHelpers.InstanceHolder0063.Apply(ScriptHelpers.DefaultHolder057.Apply(k, ScriptHelpers.StringPool.ReadString(42405), "")));
                        }
                    }
                    catch
                    {
                        // On a read failure the return value is set to 0, replacing any list that
                        // was partly built, so the caller gets a number instead of a list.
                        ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 0L);
                    }
                    // Returning here keeps a file object from falling through to the string path
                    // below.
                    return;
                }
            }
            // A value that is not a file object is treated as text and split the same way as file
            // contents.
            if (ScriptHelpers.InstanceHolder0388.Apply(ScriptHelpers.Holder098.Apply(VOut1)))
            {
                string sOut1 = ScriptHelpers.SingletonHolder1206.Apply(ScriptHelpers.Holder098.Apply(VOut1));
                string[] s = ScriptHelpers.Holder079.Apply(sOut1, delim);
                ScriptHelpers.SingletonHolder0935.Invoke(RS.sv);
                SVList svl = ScriptHelpers.SingletonHolderTwo.Invoke(RS.sv);
                ScriptHelpers.CargoHolder.Invoke(svl);
                foreach (string k in s)
                {
                    ScriptHelpers.InstanceHolder0553.Invoke(svl, ScriptHelpers.InstanceHolder0063.Apply(ScriptHelpers.DefaultHolder057.Apply(k, ScriptHelpers.StringPool.ReadString(42405), "")));
                }
                return;
            }

            // Anything that is neither a file object nor accepted as text is reported as a
            // null-object error on the stack.
            ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                STACKErrors.OBJECT_NULL, ScriptHelpers.StringPool.ReadString(42422));
        }
    }

    public sealed class cfDirCopy : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42511); } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 2)
            {
                ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(3352)));
                return;
            }

            // The result starts at 0 so every early return and every swallowed exception reports
            // failure; only a completed copy sets 1.
            ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 0L);
            try
            {
                string sOut1 = ScriptHelpers.Holder098.Apply(
                ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 0), paramStack));

                string sOut2 = ScriptHelpers.Holder098.Apply(
                ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 1), paramStack));

                // A missing source directory ends the call with the 0 result already set.
                if (!ScriptHelpers.SingletonHolder0342.Apply(sOut1))
                    return;
                // The target root is created ahead of time so the DirectoryInfo below refers to an
                // existing folder.
                if (!ScriptHelpers.SingletonHolder0342.Apply(sOut2))
                    ScriptHelpers.InstanceHolder1002.Apply(sOut2);
                
                System.IO.DirectoryInfo source = ScriptHelpers.GuardHolder.Apply(sOut1);
                System.IO.DirectoryInfo target = ScriptHelpers.GuardHolder.Apply(sOut2);

                ScriptHelpers.HolderOne.Apply(this, source, target);
                ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 1L);
            }
            catch { }
        }

        /// <summary>
        /// Recursively copies every file and subfolder of source into target, overwriting files of
        /// the same name. Any exception stops the copy and is passed on to the caller, so a partial
        /// copy reports failure.
        /// </summary>
        public void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            try
            {
                // Check if the target directory exists, if not, create it.
                if (!ScriptHelpers.SingletonHolder0342.Apply(ScriptHelpers.Holder061.Invoke(target)))
                {
                    ScriptHelpers.InstanceHolder1002.Apply(ScriptHelpers.Holder061.Invoke(target));
                }

                // Copy each file into it’s new directory.
                foreach (FileInfo fi in ScriptHelpers.SingletonHolder1517.Invoke(source))
                {
                    // The true argument allows existing files in the target to be overwritten.
                    FileInfo dest = ScriptHelpers.SingletonHolder1423.Invoke(fi, ScriptHelpers.StaticHolder55.Apply(ScriptHelpers.SingletonHolder0203.Invoke(target), ScriptHelpers.InstanceHolder1454.Invoke(fi)), true);
                }

                // Copy each subdirectory using recursion.
                foreach (DirectoryInfo diSourceSubDir in ScriptHelpers.SingletonHolder0678.Invoke(source))
                {
                    // The matching target subfolder is built from the source subfolder's name; the
                    // recursive call creates it if absent.
                    DirectoryInfo nextTargetSubDir = ScriptHelpers.InstanceHolder1275.Invoke(target, ScriptHelpers.InstanceHolder1454.Invoke(diSourceSubDir));
                    ScriptHelpers.HolderOne.Apply(this, diSourceSubDir, nextTargetSubDir);
                }
            }
            catch { throw; }
        }
    }

    /// <summary>
    /// <para>Prints a string to the standard out, similar to the C printf function. E.g System.print("%s | %d | %f", "string", 22, 13.23); returns "string | 22 | 13.23000".</para>
    /// </summary>
    public sealed class cfPrintf : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42526); } }

        /// <summary>
        /// <para>Prints a string to the standard out, similar to the C printf function. E.g System.print("%s | %d | %f", "string", 22, 13.23); returns "string | 22 | 13.23000".</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) < 1)
            {
                ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(42539)));
                return;
            }

            // When the GUI is enabled nothing is printed and no return value is set, since there
            // is no console to write to.
            if (Program.GuiEnabled) { return; }

            string sFormat = ScriptHelpers.Holder098.Apply(ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params,0), paramStack));
            // Argument 0 is the format string itself, so GenerateFormat skips index 0 and collects
            // only the values to format.
            List<object> objects = GenerateFormat(sFormat, Params, paramStack);

            try
            {
                ScriptHelpers.InstanceHolder0873.Invoke(mystack.myInterp.c, ScriptHelpers.FormatHolder.Apply(sFormat, ScriptHelpers.InstanceHolder0184.Invoke(objects)));
            }
            catch
            {
                // If formatting or writing fails the result is an empty string rather than an
                // error on the stack.
                ScriptHelpers.InstanceHolder0925.Invoke(RS.sv, "");
            }

            // The argument list is emptied after use; it is created per call, so this only
            // releases its contents.
            ScriptHelpers.InstanceHolder0047.Invoke(objects);
        }

        /// <summary>
        /// <para>Generates a List of objects based on the type of each computable in Params E.g. #.#### with double.</para>
        /// </summary>
        public static List<object> GenerateFormat(string sFormat, List<Computable> Params, STACK mystack)
        {
            List<object> objects = ScriptHelpers.InstanceHolder1196.Apply();

            bool bErr;
            for (int i = 0; i < ScriptHelpers.InstanceHolder0993.Count(Params); i++)
            {
                bErr = false;
                // Index 0 holds the format string and is never added as a format argument.
                if (i == 0) { continue; }
                if (ScriptHelpers.HolderEightyTwo.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, i)) == ComputableType.MACRO)
                {
                    var m = (Macro)ScriptHelpers.StaticHolder45.Invoke(Params, i);
                    // A date-time-now macro is added as the current time directly instead of being
                    // evaluated as a script value; bErr here only marks the argument as already
                    // handled.
                    if (m.macroType == MacroType.DATETIMENOW)
                    {
                        ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.InstanceHolder0856.Apply());
                        bErr = true;
                    }
                }
                if (!bErr)
                {
                    SputnikValue v = ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, i), mystack);
                    switch (ScriptHelpers.InstanceHolder0584.Invoke(v))
                    {
                        case SVType.CHAR: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.CharHolder.Apply(v)); } break;
                        case SVType.SBYTE: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.InstanceHolder0635.Apply(v)); } break;
                        case SVType.BYTE: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.StaticHolder121.Apply(v)); } break;
                        case SVType.INT16: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.InstanceHolder0285.Apply(v)); } break;
                        case SVType.INT32: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.Holder1072.Apply(v)); } break;
                        case SVType.INT64: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.InstanceHolder1077.Apply(v)); } break;
                        case SVType.UINT16: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.SingletonHolder109.Apply(v)); } break;
                        case SVType.UINT32: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.SingletonHolder1123.Apply(v)); } break;
                        case SVType.UINT64: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.SVToUShortConverter.Apply(v)); } break;
                        // Each numeric script type is passed on with its own CLR type so numeric
                        // format specifiers apply; unknown types fall back to their string form.
                        case SVType.FLOAT: { ScriptHelpers.InstanceHolder0912.Invoke(objects, (float)ScriptHelpers.Holder0182.Apply(v)); } break;
                        case SVType.DOUBLE: { ScriptHelpers.InstanceHolder0912.Invoke(objects, (double)ScriptHelpers.DoubleConverter.Apply(v)); } break;
                        default: { ScriptHelpers.InstanceHolder0912.Invoke(objects, ScriptHelpers.Holder098.Apply(v)); } break;
                    }
                }
            }
            return objects;
        }
    }

    /// <summary>
    /// <para>Sets back colour of the console. Returns 1(success) or 0(failure). [[<i>params:</i> 0-15 integer]]</para>
    /// </summary>
    public sealed class cfConsoleBackColour : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42596); } }

        /// <summary>
        /// <para>Sets back colour of the console. Returns 1(success) or 0(failure). [[<i>params:</i> 0-15 integer]]</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 1)
            {
                ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this),ScriptHelpers.StringPool.ReadString(3051)));
                return;
            }

            // With the GUI enabled the call returns before setting any result.
            if (Program.GuiEnabled) { return; }

            int value = (int)ScriptHelpers.Holder1072.Apply(ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 0), paramStack));
            // Only 0-15 are accepted because ConsoleColor defines exactly sixteen values; anything
            // else returns 0 and leaves the colour unchanged.
            if (value >= 0 && value <= 15)
            {
                Console.BackgroundColor = (System.ConsoleColor)value;
                ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 1L);
                return;
            }
            ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, 0L);
        }
    }

    /// <summary>
    /// <para>Obtains the position of a stream. Returns -1 in error. [[<i>params:</i> stream]].</para>
    /// </summary>
    public sealed class cfStreamPos : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42631); } }

        /// <summary>
        /// <para>Obtains the position of a stream. Returns -1 in error. [[<i>params:</i> stream]].</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 1)
            {
                ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(3051)));
                return;
            }

            SputnikValue VOut1 = ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 0), paramStack);
            if (ScriptHelpers.InstanceHolder0584.Invoke(VOut1) == SVType.OBJECT)
            {
                if (ScriptHelpers.InstanceHolder1335.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1)) == SVObjType.STREAM)
                {
                    try
                    {
                        // Only stream objects reach this cast; a failure while reading the object
                        // or its position returns -1.
                        MemoryStream ms = ScriptHelpers.StaticHolder157.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1));
                        ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, ScriptHelpers.StaticHolder59.Invoke(ms));
                    }
                    catch 
                    {
                        ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, ((long)-1));
                    }
                    return;
                }
            }
            // Any argument that is not a stream object returns -1 instead of raising a stack
            // error.
            ScriptHelpers.InstanceHolder0737.Invoke(RS.sv, ((long)-1));
        }
    }
    /// <summary>
    /// <para>Converts an array of bytes into a string of 0x00 values separated by a whitespace.</para>
    /// </summary>
    public sealed class cfBinaryStr : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42650); } }

        /// <summary>
        /// <para>Converts an array of bytes into a string of 0x00 values separated by a whitespace. E.g. System.wio.readfile(raw,&quot;D:/shared/tmp/binary.txt&quot;); System.print(System.binarystr(raw));</para>
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (ScriptHelpers.InstanceHolder0993.Count(Params) != 1)
            {
                if (ScriptHelpers.InstanceHolder0993.Count(Params) != 2)
                {
                    ScriptHelpers.SingletonHolder0497.Invoke(mystack,
                        STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.SingletonHolder1333.Apply(ScriptHelpers.StaticHolder1472.Invoke(this), ScriptHelpers.StringPool.ReadString(3491)));
                    return;
                }
            }

            // With no second argument a default delimiter is used between bytes.
            bool bAppendSpace = true;
            string delim = ScriptHelpers.StringPool.ReadString(15009);
            if (ScriptHelpers.InstanceHolder0993.Count(Params) == 2)
            {
                delim = ScriptHelpers.Holder098.Apply(ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 1), paramStack));
                // An empty delimiter turns off separators entirely, so bytes are joined with
                // nothing between them.
                if (ScriptHelpers.SingletonHolder0843.Apply(delim, ""))
                    bAppendSpace = false;
            }

            SputnikValue VOut1 = ScriptHelpers.InstanceHolder0414.Invoke(ScriptHelpers.StaticHolder45.Invoke(Params, 0), paramStack);
            if (ScriptHelpers.InstanceHolder0584.Invoke(VOut1) == SVType.OBJECT)
            {
                if (ScriptHelpers.InstanceHolder1335.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1)) == SVObjType.BINARY)
                {
                    StringBuilder strb = ScriptHelpers.SingletonHolder0384.Apply();
                    int count = ScriptHelpers.SingletonHolder1113.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1)).Length;
                    int i = 0;
                    foreach (byte b in ScriptHelpers.SingletonHolder1113.Invoke(ScriptHelpers.SingletonHolder1376.Invoke(VOut1)))
                    {
                        ScriptHelpers.StaticHolder060.Invoke(strb, ScriptHelpers.HolderNine.Apply(ScriptHelpers.StringPool.ReadString(42669), b));
                        // The delimiter goes only between bytes, never after the last; for bytes
                        // 0A FF with a space delimiter the result has one separator, two hex
                        // values and no trailing space.
                        if (bAppendSpace && i < count - 1)
                        {
                            ScriptHelpers.StaticHolder060.Invoke(strb, delim);
                        }
                        i++;
                    }
                    ScriptHelpers.InstanceHolder0925.Invoke(RS.sv, ScriptHelpers.SingletonHolder0203.Invoke(strb));
                    // The builder is cleared after its text has been copied into the result, so
                    // the returned string is unaffected.
                    ScriptHelpers.HolderOneHundredTwentyFour.Invoke(strb, 0);
                    ScriptHelpers.SingletonHolder1387.Invoke(strb, 0);
                    return;
                }
            }
            // A non-binary argument returns an empty string; an empty byte array also yields an
            // empty string through the loop above.
            ScriptHelpers.InstanceHolder0925.Invoke(RS.sv, "");
        }
    }
}
