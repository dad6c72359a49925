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
            if (Params.Count != 2)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3352));
                return;
            }

            try
            {

                // A binary object is written as its raw bytes; any other value is written from its
                // string form.
                string sFile = (string)Params[0].GetSV(paramStack);
                SputnikValue VData = Params[1].GetSV(paramStack);
                if (VData.TYPE() == SVType.OBJECT && VData.GetObject().Type == SVObjType.BINARY)
                    File.WriteAllBytes(sFile, (byte[])VData.GetObject().oVal);
                else
                    File.WriteAllText(sFile, (string)VData);

                RS.sv.SetValueINT64(1L);

            }
            catch
            {
                // Any exception during the write is reported to the script only as 0; the cause is
                // not kept.
                RS.sv.SetValueINT64(0L);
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
            if (Params.Count != 2)
            {
                if (Params.Count != 1)
                {
                    mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3491));
                    return;
                }
            }

            SputnikValue VOut1 = Params[0].GetSV(paramStack);
            string delim = ScriptHelpers.StringPool.ReadString(42392);
            if (Params.Count == 2)
                delim = (string)Params[1].GetSV(paramStack);

            if (VOut1.TYPE() == SVType.OBJECT)
            {
                if (VOut1.GetObject().Type == SVObjType.FILE)
                {
                    System.IO.FileStream sr = (System.IO.FileStream)VOut1.GetObject().oVal;
                    try
                    {
                        sr.Seek(0, System.IO.SeekOrigin.Begin);
                        // The length is end minus position after seeking to the start, so it is
                        // the whole file; the int cast limits this to files under 2 GB.
                        int length = (int)(sr.Length - sr.Position);
                        char[] buffer = new char[length];
                        byte[] buffer2 = new byte[length];
                        // A single read call is made; if it returns fewer bytes than requested,
                        // the tail of the buffer stays zero and is converted as NUL characters.
                        sr.Read(buffer2, 0, length);

                        int i = 0;
                        foreach (byte kk in buffer2)
                        {
                            // Each byte becomes one char with the same code (0-255), so multi-byte
                            // encodings such as UTF-8 are not decoded and text above ASCII comes
                            // through as separate characters per byte.
                            buffer[i] = (char)buffer2[i];
                            i++;
                        }

                        string sOut1 = new string(buffer);
                        // Each piece produced here becomes one list element after the replacement
                        // below strips a further fixed string from it.
                        string[] s = sOut1.Split(new string[] { delim }, StringSplitOptions.None);
                        // The return value is reset and turned into a list before filling, so a
                        // caller never sees values left from an earlier call.
                        RS.sv.SetValueArray();
                        SVList svl = RS.sv.GetArray();
                        svl.Clear();
                        foreach (string k in s)
                        {
                            svl.Push(new SputnikValue(k.Replace(ScriptHelpers.StringPool.ReadString(42405), "")));
                        }
                    }
                    catch
                    {
                        // On a read failure the return value is set to 0, replacing any list that
                        // was partly built, so the caller gets a number instead of a list.
                        RS.sv.SetValueINT64(0L);
                    }
                    // Returning here keeps a file object from falling through to the string path
                    // below.
                    return;
                }
            }
            // A value that is not a file object is treated as text and split the same way as file
            // contents.
            if (!string.IsNullOrEmpty((string)VOut1))
            {
                string sOut1 = (string)VOut1;
                string[] s = sOut1.Split(new string[] { delim }, StringSplitOptions.None);
                RS.sv.SetValueArray();
                SVList svl = RS.sv.GetArray();
                svl.Clear();
                foreach (string k in s)
                {
                    svl.Push(new SputnikValue(k.Replace(ScriptHelpers.StringPool.ReadString(42405), "")));
                }
                return;
            }

            // Anything that is neither a file object nor accepted as text is reported as a
            // null-object error on the stack.
            mystack.ThrowException(STACKErrors.OBJECT_NULL, ScriptHelpers.StringPool.ReadString(42422));
        }
    }

    public sealed class cfDirCopy : COREFunction
    {
        public override string Name { get { return ScriptHelpers.StringPool.ReadString(42511); } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3352));
                return;
            }

            // The result starts at 0 so every early return and every swallowed exception reports
            // failure; only a completed copy sets 1.
            RS.sv.SetValueINT64(0L);
            try
            {
                string sOut1 = (string)Params[0].GetSV(paramStack);

                string sOut2 = (string)Params[1].GetSV(paramStack);

                // A missing source directory ends the call with the 0 result already set.
                if (!Directory.Exists(sOut1))
                    return;
                // The target root is created ahead of time so the DirectoryInfo below refers to an
                // existing folder.
                if (!Directory.Exists(sOut2))
                    Directory.CreateDirectory(sOut2);
                
                System.IO.DirectoryInfo source = new DirectoryInfo(sOut1);
                System.IO.DirectoryInfo target = new DirectoryInfo(sOut2);

                this.CopyAll(source, target);
                RS.sv.SetValueINT64(1L);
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
                if (!Directory.Exists(target.FullName))
                {
                    Directory.CreateDirectory(target.FullName);
                }

                // Copy each file into it’s new directory.
                foreach (FileInfo fi in source.GetFiles())
                {
                    // The true argument allows existing files in the target to be overwritten.
                    FileInfo dest = fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
                }

                // Copy each subdirectory using recursion.
                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {
                    // The matching target subfolder is built from the source subfolder's name; the
                    // recursive call creates it if absent.
                    DirectoryInfo nextTargetSubDir = new DirectoryInfo(Path.Combine(target.FullName, diSourceSubDir.Name));
                    this.CopyAll(diSourceSubDir, nextTargetSubDir);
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
            if (Params.Count < 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(42539));
                return;
            }

            // When the GUI is enabled nothing is printed and no return value is set, since there
            // is no console to write to.
            if (Program.GuiEnabled) { return; }

            string sFormat = (string)Params[0].GetSV(paramStack);
            // Argument 0 is the format string itself, so GenerateFormat skips index 0 and collects
            // only the values to format.
            List<object> objects = GenerateFormat(sFormat, Params, paramStack);

            try
            {
                mystack.myInterp.c.Print(ScriptHelpers.Printf.Format(sFormat, objects.ToArray()));
            }
            catch
            {
                // If formatting or writing fails the result is an empty string rather than an
                // error on the stack.
                RS.sv.SetValueSTRING("");
            }

            // The argument list is emptied after use; it is created per call, so this only
            // releases its contents.
            objects.Clear();
        }

        /// <summary>
        /// <para>Generates a List of objects based on the type of each computable in Params E.g. #.#### with double.</para>
        /// </summary>
        public static List<object> GenerateFormat(string sFormat, List<Computable> Params, STACK mystack)
        {
            List<object> objects = new List<object>();

            bool bErr;
            for (int i = 0; i < Params.Count; i++)
            {
                bErr = false;
                // Index 0 holds the format string and is never added as a format argument.
                if (i == 0) { continue; }
                if (Params[i].cType == ComputableType.MACRO)
                {
                    var m = (Macro)Params[i];
                    // A date-time-now macro is added as the current time directly instead of being
                    // evaluated as a script value; bErr here only marks the argument as already
                    // handled.
                    if (m.macroType == MacroType.DATETIMENOW)
                    {
                        objects.Add(DateTime.Now);
                        bErr = true;
                    }
                }
                if (!bErr)
                {
                    SputnikValue v = Params[i].GetSV(mystack);
                    switch (v.TYPE())
                    {
                        case SVType.CHAR: { objects.Add((char)v); } break;
                        case SVType.SBYTE: { objects.Add((sbyte)v); } break;
                        case SVType.BYTE: { objects.Add((byte)v); } break;
                        case SVType.INT16: { objects.Add((short)v); } break;
                        case SVType.INT32: { objects.Add((int)v); } break;
                        case SVType.INT64: { objects.Add((long)v); } break;
                        case SVType.UINT16: { objects.Add((ushort)v); } break;
                        case SVType.UINT32: { objects.Add((uint)v); } break;
                        case SVType.UINT64: { objects.Add((ulong)v); } break;
                        // Each numeric script type is passed on with its own CLR type so numeric
                        // format specifiers apply; unknown types fall back to their string form.
                        case SVType.FLOAT: { objects.Add((float)v); } break;
                        case SVType.DOUBLE: { objects.Add((double)v); } break;
                        default: { objects.Add((string)v); } break;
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
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3051));
                return;
            }

            // With the GUI enabled the call returns before setting any result.
            if (Program.GuiEnabled) { return; }

            int value = (int)Params[0].GetSV(paramStack);
            // Only 0-15 are accepted because ConsoleColor defines exactly sixteen values; anything
            // else returns 0 and leaves the colour unchanged.
            if (value >= 0 && value <= 15)
            {
                Console.BackgroundColor = (System.ConsoleColor)value;
                RS.sv.SetValueINT64(1L);
                return;
            }
            RS.sv.SetValueINT64(0L);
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
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3051));
                return;
            }

            SputnikValue VOut1 = Params[0].GetSV(paramStack);
            if (VOut1.TYPE() == SVType.OBJECT)
            {
                if (VOut1.GetObject().Type == SVObjType.STREAM)
                {
                    try
                    {
                        // Only stream objects reach this cast; a failure while reading the object
                        // or its position returns -1.
                        MemoryStream ms = (MemoryStream)VOut1.GetObject().oVal;
                        RS.sv.SetValueINT64(ms.Position);
                    }
                    catch 
                    {
                        RS.sv.SetValueINT64(((long)-1));
                    }
                    return;
                }
            }
            // Any argument that is not a stream object returns -1 instead of raising a stack
            // error.
            RS.sv.SetValueINT64(((long)-1));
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
            if (Params.Count != 1)
            {
                if (Params.Count != 2)
                {
                    mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ScriptHelpers.StringPool.ReadString(3491));
                    return;
                }
            }

            // With no second argument a default delimiter is used between bytes.
            bool bAppendSpace = true;
            string delim = ScriptHelpers.StringPool.ReadString(15009);
            if (Params.Count == 2)
            {
                delim = (string)Params[1].GetSV(paramStack);
                // An empty delimiter turns off separators entirely, so bytes are joined with
                // nothing between them.
                if (delim == "")
                    bAppendSpace = false;
            }

            SputnikValue VOut1 = Params[0].GetSV(paramStack);
            if (VOut1.TYPE() == SVType.OBJECT)
            {
                if (VOut1.GetObject().Type == SVObjType.BINARY)
                {
                    StringBuilder strb = new StringBuilder();
                    int count = ((byte[])VOut1.GetObject().oVal).Length;
                    int i = 0;
                    foreach (byte b in (byte[])VOut1.GetObject().oVal)
                    {
                        strb.Append(string.Format(ScriptHelpers.StringPool.ReadString(42669), b));
                        // The delimiter goes only between bytes, never after the last; for bytes
                        // 0A FF with a space delimiter the result has one separator, two hex
                        // values and no trailing space.
                        if (bAppendSpace && i < count - 1)
                        {
                            strb.Append(delim);
                        }
                        i++;
                    }
                    RS.sv.SetValueSTRING(strb.ToString());
                    // The builder is cleared after its text has been copied into the result, so
                    // the returned string is unaffected.
                    strb.Length = 0;
                    strb.Capacity = 0;
                    return;
                }
            }
            // A non-binary argument returns an empty string; an empty byte array also yields an
            // empty string through the loop above.
            RS.sv.SetValueSTRING("");
        }
    }
}
