/*
 * Built-in script functions, each a COREFunction subclass. Name is the identifier scripts call it
 * by. Call evaluates Params against paramStack and writes its result into RS.sv, or reports a
 * wrong argument count through mystack.Error and returns. The functions split a string into an
 * array by characters, a literal separator or a regex; lowercase a string's last character; test
 * whether the Windows identity is in the Administrators role; copy a named enumeration out of the
 * interpreter while holding its lock; and decode a server or client object's message buffer as a
 * chosen numeric or text type. The classes hold no fields, so no state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    /// <summary>
    /// Splits a string into a script array. The kind of the second parameter picks regex splitting
    /// or plain separator splitting, and an empty pattern or separator gives one element per
    /// character.
    /// </summary>
    public sealed class cfSplit : COREFunction
    {
        public cfSplit()
        {
        }

        public override string Name
        {
            get { return "split"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // The string is evaluated before any count check. With no arguments it is empty and
            // the plain branch below rejects the call.
            string s = Params.Count > 0 ? Computable.StringOf(Params[0].Evaluate(paramStack)) : "";

            // RS becomes an array before any validation, so a count-error return leaves an empty
            // array in RS.
            RS.sv.SetValueArray();
            SVList l = RS.sv.GetArray();

            // The regex form is chosen from the parsed ComputableType of the second parameter, not
            // from its evaluated value.
            if (Params.Count > 1 && Params[1].type() == ComputableType.REGEX)
            {

                if (Params.Count != 2)
                {
                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(REX,STRING)");
                    return;
                }

                RegexVariable r = (RegexVariable)Params[1];
                r.Recompile(paramStack);

                // An empty pattern is split by hand into single characters, e.g. "ab" gives "a"
                // and "b".
                if (r.CurrentREX == "")
                {
                    foreach (char c in s.ToCharArray())
                        l.Add(c.ToString());
                }
                else
                {
                    // Regex.Split keeps empty strings between adjacent matches, and if the pattern
                    // has capture groups it inserts the captured text into the result.
                    string[] sa = r.RegexObj.Split(s);
                    if (sa != null && sa.Length > 0)
                    {
                        foreach (string a in sa)
                            l.Add(a.ToString());
                    }
                }
            }
            else
            {
                // The optional third argument selects how the separator is applied.
                if (Params.Count != 2 && Params.Count != 3)
                {
                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(STRING, SEPARATOR[, CASE SENSITIVE])");
                    return;
                }

                string sep = Computable.StringOf(Params[1].Evaluate(paramStack));
                // An empty separator returns early with single characters, so a third argument is
                // never evaluated in that case.
                if (sep == "")
                {
                    foreach (char c in s.ToCharArray())
                        l.Add(c.ToString());
                    return;
                }


                // The default 0 treats each character of sep as its own separator, and 1 treats
                // sep as one whole string. Any other value leaves sa null, so the array stays
                // empty.
                int cs = 0;
                if (Params.Count >= 3)
                    cs = (int)Params[2].Evaluate(paramStack);

                string[] sa = null;
                if (cs == 0)
                {
                    // Example: "a,b;c" with sep ",;" gives "a", "b", "c". Adjacent separators
                    // leave empty strings, so "a,,b" with "," gives "a", "", "b".
                    char[] seps = sep.ToCharArray();
                    sa = s.Split(seps);
                }
                else if (cs == 1)
                {
                    string[] seps = { sep };
                    // Matching is ordinal. Example: "a--b-c" with sep "--" gives "a" and "b-c".
                    sa = s.Split(seps, StringSplitOptions.None);
                }

                if (sa != null && sa.Length > 0)
                {
                    foreach (string a in sa)
                        l.Add(a.ToString());
                }



            }

            return;
        }
    }

    /// <summary>
    /// Lowercases only the final character of its single string argument.
    /// </summary>
    public sealed class cfLCLast : COREFunction
    {
        public cfLCLast()
        {
        }

        public override string Name
        {
            get { return "lcLast"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(STRING)");
                return;
            }

            // ToLower uses the current culture and is applied to the last character only.
            string s = Computable.StringOf(Params[0].Evaluate(paramStack));
            // Empty input skips the slicing and comes back empty. "HELLO" becomes "HELLo".
            if (s.Length > 0)
                s = s.Substring(0, s.Length - 1) + s.Substring(s.Length - 1).ToLower();
            RS.sv.StringSet(s);
        }
    }

    /// <summary>
    /// Reports as 1 or 0 whether the current Windows identity belongs to the built-in
    /// Administrators role.
    /// </summary>
    public sealed class cfIsAdmin : COREFunction
    {
        public cfIsAdmin()
        {
        }

        public override string Name
        {
            get { return "isAdmin"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "()");
                return;
            }

            // The check uses the token returned by WindowsIdentity.GetCurrent, so the answer
            // follows that token's group membership.
            bool a = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);

            if (a)
                RS.sv.IntSet(1L);
            else
                RS.sv.IntSet(0L);
        }
    }

    /// <summary>
    /// Copies the key/value pairs stored under a name in the interpreter's enumList into a new
    /// script array.
    /// </summary>
    public sealed class cfEnumerate : COREFunction
    {
        public cfEnumerate()
        {
        }

        public override string Name
        {
            get { return "enumerate"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(STRING)");
                return;
            }

            // The name is lowercased before lookup, so "Colors" and "colors" find the same key.
            string arr = Computable.StringOf(Params[0].Evaluate(paramStack)).ToLower();

            // enumLock is held across the lookup and the copy, so enumList and the named list are
            // not read while another holder of the lock changes them.
            lock (mystack.myInterp.enumLock)
            {
                RS.sv.SetValueArray();
                SVList l = RS.sv.GetArray();
                // An unknown name yields an empty array, not an error.
                if (mystack.myInterp.enumList.ContainsKey(arr))
                {
                    SVList li = mystack.myInterp.enumList[arr];
                    // Pairs are added under their original keys in the order GetHASH yields them.
                    foreach (KeyValuePair<string, SputnikValue> en in li.GetHASH())
                        l.Add(en.Key, en.Value);
                }
            }
        }
    }

    /// <summary>
    /// Decodes the msgBuffer of a SERVER or CLIENT object according to a style string given as the
    /// second argument.
    /// </summary>
    public sealed class cfSSRead : COREFunction
    {
        public cfSSRead()
        {
        }

        public override string Name
        {
            get { return "ssread"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SERVER/CLIENT,'STYLE')");
                return;
            }

            // This 0 remains the result when the style is unrecognised or decoding throws.
            RS.sv.IntSet(0L);

            SputnikValue o = Params[0].Evaluate(paramStack);
            // The style must match a case label exactly, so "uint16" falls to default and returns
            // 0.
            string ss = Computable.StringOf(Params[1].Evaluate(paramStack));

            if (o.type == SVType.OBJECT)
            {
                if (o.objectVar.type == SVObjType.SERVER)
                {
                    // BitConverter throws when the buffer is shorter than the width, e.g. 3 bytes
                    // for INT32, and INT8 indexing throws on an empty buffer. The empty catch
                    // absorbs either, leaving the result at 0.
                    try
                    {
                        SputnikServer ssr = (SputnikServer)o.objectVar.oVal;

                        if (Params.Count > 1)
                            switch (ss)
                            {
                                case "UINT8":
                                    {
                                        // UINT8 returns the raw bytes of the last received
                                        // message, not a single number.
                                        byte[] ip = ssr.msgBuffer.ToArray();
                                        RS.sv.SetValueBinary(ip);
                                        break;
                                    }
                                case "UINT16":
                                    // Only the first two bytes are read, in the machine's byte
                                    // order. On a little-endian machine, bytes 01 02 give 513.
                                    RS.sv.IntSet((long)BitConverter.ToUInt16(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT32":
                                    RS.sv.IntSet((long)BitConverter.ToUInt32(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT64":
                                    // UINT64 goes through SetValueUINT64 because its range exceeds
                                    // a long. The smaller unsigned widths fit in IntSet's long.
                                    RS.sv.SetValueUINT64((UInt64)BitConverter.ToUInt64(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT8":
                                    // Only the first byte is used, widened to Int16 from its
                                    // unsigned value, so byte 200 gives 200.
                                    RS.sv.SetValueINT16((Int16)ssr.msgBuffer.ToArray()[0]);
                                    break;
                                case "INT16":
                                    RS.sv.IntSet((long)BitConverter.ToInt16(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT32":
                                    RS.sv.IntSet((long)BitConverter.ToInt32(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT64":
                                    RS.sv.IntSet((long)BitConverter.ToInt64(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "ASCII":
                                    // Encoding.ASCII replaces each byte above 127 with '?'.
                                    RS.sv.StringSet(Encoding.ASCII.GetString(ssr.msgBuffer.ToArray()));
                                    break;
                                default:
                                    break;
                            }
                    }
                    catch 
                    { 
                    }
                    // Returning here skips the error below even when decoding failed.
                    return;
                }
                else if (o.objectVar.type == SVObjType.CLIENT)
                {
                    try
                    {
                        // The client branch decodes exactly as the server branch does, reading
                        // SputnikClient's msgBuffer instead.
                        SputnikClient ssc = (SputnikClient)o.objectVar.oVal;

                        if (Params.Count > 1)
                            switch (ss)
                            {
                                case "UINT8":
                                    {
                                        // UINT8 hands back the whole byte array.
                                        byte[] ip = ssc.msgBuffer.ToArray();
                                        RS.sv.SetValueBinary(ip);
                                        break;
                                    }
                                case "UINT16":
                                    RS.sv.IntSet((long)BitConverter.ToUInt16(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT32":
                                    RS.sv.IntSet((long)BitConverter.ToUInt32(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT64":
                                    RS.sv.SetValueUINT64((UInt64)BitConverter.ToUInt64(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT8":
                                    RS.sv.SetValueINT16((Int16)ssc.msgBuffer.ToArray()[0]);
                                    break;
                                case "INT16":
                                    RS.sv.IntSet((long)BitConverter.ToInt16(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT32":
                                    RS.sv.IntSet((long)BitConverter.ToInt32(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT64":
                                    RS.sv.IntSet((long)BitConverter.ToInt64(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "ASCII":
                                    RS.sv.StringSet(Encoding.ASCII.GetString(ssc.msgBuffer.ToArray()));
                                    break;
                                default:
                                    break;
                            }

                    }
                    catch 
                    { 
                    }
                    return;
                }
            }

            // Reached only when the first argument is not an object, or is an object of another
            // kind.
            mystack.Error(STACKErrors.OBJECT_NULL, "Object needs to be a SERVER or CLIENT from isocket.");
            return;
        }
    }
}
