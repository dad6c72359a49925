/*
 * Implements script-callable built-ins for an interpreter: writing a string to an open file
 * object, printing to the console, reading or setting console width and text colour, narrowing a
 * number to 16 bits, and unpacking binary data with a format string. Each class overrides Name
 * with the name scripts call it by, and Call, which checks the argument count, evaluates arguments
 * against paramStack and reports errors through mystack.ThrowError. Most of them leave their
 * result in RS.sv. funpack passes its format and bytes to dt.unPackData, then converts each
 * returned element through DecodeSetSV into either one concatenated string or a list.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Writes a string to a FILE object. The first argument must be that object and the second is
    /// converted to text. It returns 1 when the write succeeds and 0 when it throws.
    /// </summary>
    public sealed class cfFileWrite : COREFunction
    {
        public cfFileWrite() { }

        public override string Name { get { return "fwrite"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(PackedData, Data) requires 2 arguments.");
                return;
            }

            SputnikValue Data = Params[0].Evaluate(paramStack);
            string D = SData.ToString(Params[1].Evaluate(paramStack));

            // Anything other than an object of FILE type falls through to the error at the end of
            // the method.
            if (Data.type == SVType.OBJECT)
            {
                if (Data.objType == SVObjType.FILE)
                {
                    FileStream outFile = (FileStream)Data.GetObject().oVal;
                    if (outFile == null)
                    {
                        mystack.ThrowError(STACKErrors.OBJECT_NULL, "Object Null Error");
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Each char is narrowed to one byte by a cast that keeps only its low
                            // 8 bits. For example, 'A' (65) is written as 65 and '€' (U+20AC) is
                            // written as 0xAC, so text outside Latin-1 is not preserved.
                            char[] Chars = D.ToCharArray();
                            byte[] outva = new byte[Chars.Length];
                            int k = 0;
                            foreach (char c in Chars)
                            {
                                outva[k] = (byte)Chars[k];
                                k++;
                            }
                            outFile.Write(outva, 0, outva.Length);
                            Chars = null;
                            outva = null;
                            SData.toSV(RS.sv, 1L);
                        }
                        catch
                        {
                            // Any exception from the stream, such as a closed or read-only
                            // FileStream, turns into a 0 result and no script error is raised.
                            SData.toSV(RS.sv, 0L);
                        }
                        return;
                    }
                }
            }

            // Reached when the first argument is not a FILE object.
            mystack.ThrowError(STACKErrors.OBJECT_NULL, "Object Null Error");
        }
    }

    /// <summary>
    /// Writes every argument to the interpreter's console in order, with no separator and no
    /// trailing newline. It sets no return value.
    /// </summary>
    public sealed class cfPrint : COREFunction
    {
        public cfPrint() { }

        public override string Name { get { return "PRINT"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count <= 0)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(...) requires 1 or more arguments.");
                return;
            }

            // In GUI mode it returns before evaluating any argument, so side effects inside the
            // arguments never run.
            if (Program.GuiEnabled) return;

            SputnikValue PV;
            foreach (Computable A in Params)
            {
                PV = A.Evaluate(paramStack);
                mystack.myInterp.Console.Write(SData.ToString(PV));
            }
        }
    }

    /// <summary>
    /// Returns the console window width, first setting it when one argument is given.
    /// </summary>
    public sealed class cfConsoleWidth : COREFunction
    {
        public cfConsoleWidth() { }

        public override string Name { get { return "consolew"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0 && Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "([value]) requires none or one argument.");
                return;
            }

            if (Program.GuiEnabled) return;
            // A failed assignment, for example a width the console rejects, is swallowed. The call
            // then just reports the unchanged current width.
            if (Params.Count == 1)
            {
                try { Console.WindowWidth = SData.toInteger(Params[0].Evaluate(paramStack)); }
                catch { }
            }
            SData.toSV(RS.sv, (long)Console.WindowWidth);
        }
    }

    /// <summary>
    /// Sets the console text colour from an integer and returns 1 on success or 0 when the value is
    /// out of range.
    /// </summary>
    public sealed class cfConsoleForeColour : COREFunction
    {
        public cfConsoleForeColour() { }

        public override string Name { get { return "consolefc"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(value) requires 1 argument.");
                return;
            }

            if (Program.GuiEnabled) return;
            int val = SData.toInteger(Params[0].Evaluate(paramStack));
            // 0 to 15 covers the sixteen ConsoleColor members. For example, 12 selects
            // ConsoleColor.Red, while 16 or -1 changes nothing and yields 0.
            if (val >= 0 && val <= 15)
            {
                Console.ForegroundColor = (ConsoleColor)val;
                SData.toSV(RS.sv, 1L);
            }
            else SData.toSV(RS.sv, 0L);
        }
    }

    /// <summary>
    /// Returns its argument narrowed to an unsigned 16-bit value.
    /// </summary>
    public sealed class cfUShort : COREFunction
    {
        public cfUShort() { }

        public override string Name { get { return "usint"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(value) requires 1 argument.");
                return;
            }

            // In an unchecked context the cast wraps modulo 65536. For example, -1 becomes 65535
            // and 70000 becomes 4464.
            SData.toSV(RS.sv, (ushort)SData.toInteger(Params[0].Evaluate(paramStack)));
        }
    }

    public sealed class cfUnPack : COREFunction
    {
        public cfUnPack() { }

        public override string Name { get { return "funpack"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Params[0] is the format string, Params[1] is the data, Params[2] is a nonzero flag
            // that forces string output and Params[3] is a byte count passed on as the skip
            // offset.
            if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(PackedData, FormatString, ArrayCheck?, SkipBytes?) requires 2 or 3 arguments.");
                return;
            }

            bool caughtExp = false;

            SputnikValue Data = Params[1].Evaluate(paramStack);
            int ArraysChecked = 0;
            int bytesToSkip = 0;
            if (Params.Count > 2)
            {
                ArraysChecked = SData.toInteger(Params[2].Evaluate(paramStack));
            }
            if (Params.Count > 3)
            {
                bytesToSkip = SData.toInteger(Params[3].Evaluate(paramStack));
            }
            // A BINARY object is unpacked from its byte array directly. Any other value is
            // converted to a string and then to bytes with dt.StringToByteArray.
            if (Data.type == SVType.OBJECT && Data.objType == SVObjType.BINARY)
            {
                byte[] dataToUnPack = ((byte[])Data.GetObject().oVal);
                try
                {
                    IList returnData = (dt.unPackData(SData.ToString(Params[0].Evaluate(paramStack)), dataToUnPack, bytesToSkip));
                    if (returnData != null)
                    {
                        // Elements are concatenated into one string when string output is forced
                        // or exactly one element came back. Otherwise RS.sv becomes a list with
                        // one entry per element.
                        if ((ArraysChecked > 0) || (returnData.Count == 1))
                        {
                            StringBuilder sBuilder = SDataMap.map_getStringBuilder();
                            // One scratch value is reused for every element and freed once the
                            // loop ends.
                            SputnikValue Q = SDataMap.allocSV(0);
                            foreach (object obj in returnData)
                            {
                                if (!DecodeSetSV(obj, Q, paramStack)) { caughtExp = true; break; }
                                sBuilder.Append(SData.ToString(Q));
                            }
                            SDataMap.freeSV(Q);
                            SData.toSV(RS.sv, SDataMap.map_getString(sBuilder));
                            // The shared builder is emptied and its capacity released after the
                            // string has been taken from it.
                            sBuilder.Length = 0;
                            sBuilder.Capacity = 0;
                        }
                        else
                        {
                            // RS.sv is freed and its list cleared before filling, so no earlier
                            // content mixes with the new elements.
                            RS.sv.Free();
                            SVLinkedList.Access(RS.sv).Clear();
                            SputnikValue Q = SDataMap.allocSV(0);
                            SVList W = SVLinkedList.Access(RS.sv);
                            foreach (object obj in returnData)
                            {
                                if (!DecodeSetSV(obj, Q, paramStack)) { caughtExp = true; break; }
                                // A value made by allocSVCopy is added instead of Q itself,
                                // because Q is overwritten on the next pass and freed after the
                                // loop.
                                W.Add(SDataMap.allocSVCopy(Q, false));
                            }
                            SDataMap.freeSV(Q);
                        }
                    }
                    else
                    {
                        caughtExp = true;
                    }
                }
                catch { caughtExp = true; }
            }
            else
            {
                IList X = dt.unPackData(SData.ToString(Params[0].Evaluate(paramStack)), dt.StringToByteArray(SData.ToString(Data)), bytesToSkip);
                if (X != null)
                {
                    if (ArraysChecked > 0 || X.Count == 1)
                    {
                        StringBuilder sBuilder2 = SDataMap.map_getStringBuilder();
                        SputnikValue Q = SDataMap.allocSV(0);
                        foreach (object obj in X)
                        {
                            if (!DecodeSetSV(obj, Q, paramStack)) { caughtExp = true; break; }
                            sBuilder2.Append(SData.ToString(Q));
                        }
                        SDataMap.freeSV(Q);
                        SData.toSV(RS.sv, SDataMap.map_getString(sBuilder2));
                        sBuilder2.Length = 0;
                        sBuilder2.Capacity = 0;
                        sBuilder2 = null;
                    }
                    else
                    {
                        RS.sv.Free();
                        SVLinkedList.Access(RS.sv).Clear();
                        SputnikValue Q = SDataMap.allocSV(0);
                        SVList W = SVLinkedList.Access(RS.sv);
                        foreach (object obj in X)
                        {
                            if (!DecodeSetSV(obj, Q, paramStack)) { caughtExp = true; break; }
                            W.Add(SDataMap.allocSVCopy(Q, false));
                        }
                        SDataMap.freeSV(Q);
                    }
                    // The unpacked list is cleared once its elements have been converted.
                    X.Clear();
                    X = null;
                }
                else
                {
                    caughtExp = true;
                }
            }

            // A null result from unPackData, an element type DecodeSetSV does not handle, or an
            // exception in the binary branch discards whatever was already written to RS.sv.
            // Scripts then receive an empty value rather than partial output.
            if (caughtExp)
            {
                RS.sv.Free();
                SVLinkedList.Access(RS.sv).Clear();
            }
        }

        /// <summary>
        /// Converts one boxed element from unPackData into mySV, choosing the conversion by its
        /// runtime type. It returns false for any type not listed, and the caller treats that as a
        /// failed unpack.
        /// </summary>
        public static bool DecodeSetSV(Object obj, SputnikValue mySV, STACK mystack)
        {

            if (obj is byte) SData.toSV(mySV, (byte)obj);
            else if (obj is sbyte) SData.toSV(mySV, (sbyte)obj);
            else if (obj is float) SData.toSV(mySV, (float)obj);
            else if (obj is double) SData.toSV(mySV, (double)obj);
            else if (obj is Int16) SData.toSV(mySV, (Int16)obj);
            else if (obj is UInt16) SData.toSV(mySV, (UInt16)obj);
            else if (obj is Int32) SData.toSV(mySV, (Int32)obj);
            else if (obj is UInt32) SData.toSV(mySV, (UInt32)obj);
            else if (obj is Int64) SData.toSV(mySV, (Int64)obj);
            else if (obj is UInt64) SData.toSV(mySV, (UInt64)obj);
            else if (obj is char) SData.toSV(mySV, (char)obj);
            else if (obj is char[]) SData.toSV(mySV, new string((char[])obj));
            else if (obj is string) SData.toSV(mySV, (string)obj);
            else if (obj is SputnikValue) { SData.Copy(mySV, (SputnikValue)obj); SDataMap.freeSV((SputnikValue)obj); }
            else return false;

            return true;
        }
    }
}
