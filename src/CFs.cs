/*
 * Implements four script-callable core functions, each a COREFunction subclass whose Name comes
 * from the string pool and whose Call checks the parameter count, evaluates Params against
 * paramStack and writes its result into RS.sv. A wrong count or a wrong object kind is reported
 * through mystack.Throw followed by an early return. File I/O failures are not thrown; they are
 * reported as 0. The classes share no state, and each call works only on its arguments and the
 * return struct.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Singletons;

namespace Sputnik
{
    #region Min-lib Functions
    #region GUI
    #region Window

        /// <summary>
        /// Runs the load step of a window GUI object passed as the single argument, returning 1 on
        /// success.
        /// </summary>
        public sealed class cfGUILoad : COREFunction
        {
            public override string Name
            {
                get { return StringPool.ReadString(4381); }
            }

            public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
            {
                if (Params.Count != 1)
                {
                    mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.FunctionName(this) + StringPool.ReadString(3051));
                    return;
                }

                // The result defaults to 0, so every error path below leaves 0 in RS even after
                // Throw.
                RS.sv.set(0);

                SputnikValue gui = Params[0].result(paramStack);
                // Both the value kind and the object kind are checked before the cast on the next
                // line; a non-object or a non-GUI object falls through to the throw at the end.
                if (gui.type == SVType.OBJECT && gui.castObject.objType == SVObjType.GUIOBJECT)
                {
                    GUIObject myGUI = (GUIObject)gui.castObject;
                    GUIObjectType myT = myGUI.type;

                    // Only windows support loading; any other GUI object type throws with its own
                    // message and returns, so the final throw is not also reached.
                    if (myT == GUIObjectType.WINDOW)
                    {
                        ((SPKWindow)myGUI.myObj).guiLoad();
                        RS.sv.set(1);
                        return;
                    }
                    else
                        mystack.Throw(STACKErrors.OBJECT_NULL, ScriptHelpers.FunctionName(this) + StringPool.ReadString(4396));
                    return;
                }
                mystack.Throw(STACKErrors.OBJECT_NULL, ScriptHelpers.FunctionName(this) + StringPool.ReadString(4465));
            }
        }
    #endregion
    #endregion

    #region File System
    /// <summary>
    /// Reads the whole text file named by the single argument and returns its contents as a string.
    /// </summary>
    public sealed class cfFileLoad : COREFunction
        {
            public override string Name
            {
                get { return StringPool.ReadString(4534); }
            }

            public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
            {
                if (Params.Count != 1)
                {
                    mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.FunctionName(this) + StringPool.ReadString(3051));
                    return;
                }

                // Argument evaluation is inside the try as well, so a failure either evaluating
                // the path or reading the file yields 0 instead of an error.
                try
                {
                    string s = File.ReadAllText(Params[0].result(paramStack).str());
                    RS.sv.set(s);
                }
                catch
                {
                    RS.sv.set(0);
                }
            }
        }

        /// <summary>
        /// Appends text to an open file object; the first argument is the file and the second is a
        /// string or an array whose entries are each appended.
        /// </summary>
        public sealed class cfFileAppend : COREFunction
        {
            public override string Name
            {
                get { return StringPool.ReadString(4551); }
            }

            public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
            {
                if (Params.Count != 2)
                {
                    mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.FunctionName(this) + StringPool.ReadString(3352));
                    return;
                }

                SputnikValue fileSV = Params[0].result(paramStack);
                SputnikValue str = Params[1].result(paramStack);

                // A non-object first argument, or an object that is not a file, reaches the
                // OBJECT_NULL throw at the end of Call.
                if (fileSV.type == SVType.OBJECT)
                {
                    if (fileSV.castObject.objType == SVObjType.FILE)
                    {
                        FileStream fileStream = (FileStream)fileSV.castObject.obj;

                        if (fileStream == null)
                        {
                            mystack.Throw(STACKErrors.OBJECT_NULL, ScriptHelpers.FunctionName(this) + StringPool.ReadString(4572));
                            return;
                        }

                        try
                        {
                            // For an array argument, plain list items are written first, in order,
                            // then the values of the hash part; hash keys are not written.
                            if (str.type == SVType.ARRAY)
                            {
                                string s = "";

                                // Copy over and convert to bytes
                                foreach (SputnikValue item in str.mklist().list)
                                {
                                    s = item.str();
                                    char[] sc = s.ToCharArray();
                                    byte[] bytes = new byte[sc.Length];
                                    int n = 0;

                                    // Each char is narrowed to one byte by keeping its low 8 bits,
                                    // so 'A' (65) becomes 0x41 and one byte is written per char;
                                    // chars above 255 lose their high byte.
                                    foreach (char c in sc)
                                    {
                                        bytes[n] = (byte)sc[n];
                                        n++;
                                    }

                                    // Seeking to the end before every write makes this an append
                                    // wherever the stream position was left.
                                    fileStream.Seek(0, SeekOrigin.End);
                                    fileStream.Write(bytes, 0, bytes.Length);

                                    sc = null;
                                    bytes = null;

                                    // The success flag is set after each individual write.
                                    RS.sv.set(1);
                                }

                                foreach (KeyValuePair<string, SputnikValue> kvp in str.mklist().GetHASH())
                                {
                                    s = kvp.Value.str();
                                    char[] sc = s.ToCharArray();
                                    byte[] bytes = new byte[sc.Length];
                                    int n = 0;

                                    foreach (char c in sc)
                                    {
                                        bytes[n] = (byte)sc[n];
                                        n++;
                                    }

                                    long size = fileStream.Seek(0, SeekOrigin.End);
                                    fileStream.Write(bytes, 0, bytes.Length);

                                    sc = null;
                                    bytes = null;

                                    RS.sv.set(1);
                                }
                            }
                            else
                            {
                                string s = str.str();
                                char[] sc = s.ToCharArray();
                                byte[] bytes = new byte[sc.Length];
                                int n = 0;

                                foreach (char c in sc)
                                {
                                    bytes[n] = (byte)sc[n];
                                    n++;
                                }

                                // Same end-seek as the array branch, so a single string is also
                                // appended to the end of the file.
                                long size = fileStream.Seek(0, SeekOrigin.End);
                                fileStream.Write(bytes, 0, bytes.Length);

                                sc = null;
                                bytes = null;

                                RS.sv.set(1);
                            }
                        }
                        catch
                        {
                            // Any I/O error returns 0; bytes already written for earlier items
                            // stay in the file.
                            RS.sv.set(0);
                        }
                        // Returning here skips the final throw whether the write succeeded or
                        // failed.
                        return;
                    }
                }

                mystack.Throw(STACKErrors.OBJECT_NULL, ScriptHelpers.FunctionName(this) + StringPool.ReadString(4572));
            }
        }
    #endregion

    #region Environment
    /// <summary>
    /// Sets an environment variable for the current process; the first argument is the name and the
    /// second is the value, both converted to strings.
    /// </summary>
    public sealed class cfEnvSet : COREFunction
        {
            public override string Name
            {
                get { return StringPool.ReadString(4643); }
            }

            public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
            {
                if (Params.Count != 2)
                {
                    mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.FunctionName(this) + StringPool.ReadString(3352));
                    return;
                }

                Environment.SetEnvironmentVariable(Params[0].result(paramStack).str(), Params[1].result(paramStack).str());
            }
        }
    #endregion
    #endregion
}
