/*
 * Implements five script-callable core functions, each a sealed COREFunction whose Name identifies
 * it and whose Call checks the argument count, evaluates the argument expressions against
 * paramStack and writes its result into RS.sv. A wrong argument count, and in GUIMsgFilter a wrong
 * target object or unparsable code, pushes an error code and message onto mystack and returns
 * early. Other bad input instead yields a sentinel result such as 0 or -1. The classes share no
 * state beyond the objects passed into Call.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfGUIMsgFilter : COREFunction
    {
        public override string Name { get { return "GUIMsgFilter"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.Push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "GUIMsgFilter function takes one parameter!");
                return;
            }

            // Defaults the result to 0 so every early exit reports failure; only a successful
            // append sets 1.
            RS.sv.set(0);
            SputnikValue par = Params[0].Evaluate(paramStack);
            if (par.type == SVType.OBJECT && par.objType == SVObjType.GUIOBJECT)
            {

                GUIObject myobj = (GUIObject)par.getObject();
                GUIObjectType obt = myobj.type;
                if (obt == GUIObjectType.WINDOW)
                {
                    // The GUI object's inner myObj is a window here, and the second argument holds
                    // handler source text.
                    SPKWindow win = ((SPKWindow)myobj.myObj);
                    List<string> source = new List<string>();
                    source.Add(Params[1].Evaluate(paramStack).getString());

                    // The text is parsed as a one-line source list, and a null result means the
                    // parse failed.
                    Start newStart = Parser.Instance.Parse("", source);

                    if (newStart == null) // Parse failed
                    {
                        mystack.Push(STACKErrors.PARSE_FAILED, "GUIMsgFilter function: Failed to parse new handler code!");
                        return;
                    }

                    // Only the parsed program's declarations are kept, appended to the window's
                    // existing filter list rather than replacing it.
                    win.appendToFilterList(newStart.decls.declList);
                    RS.sv.set(1);
                    return;
                }
                else
                {
                    mystack.Push(STACKErrors.OBJECT_NULL, "GUIMsgFilter function requires the element method to be called on a window object!");
                    return;
                }
            }

            // Reached when the first argument is not a GUI object at all.
            mystack.Push(STACKErrors.OBJECT_NULL, "GUIMsgFilter function requires the element method to be called on a window object!");
            return;
        }
    }

    public sealed class cfFileAccessTime : COREFunction
    {
        public override string Name { get { return "FileAccessTime"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.Push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "FileAccessTime function takes one or two parameters!");
                return;
            }

            string path = Params[0].Evaluate(paramStack).getString();
            if (System.IO.File.Exists(path))
            {
                try
                {
                    // The second argument is evaluated only when present; any value above 0, e.g.
                    // 1, selects creation time, while 0, a negative value or no second argument
                    // selects last write time, both in UTC.
                    if (Params.Count > 1 && Params[1].Evaluate(paramStack).getInt() > 0)
                    {
                        RS.sv.set(System.IO.File.GetCreationTimeUtc(path));
                    }
                    else
                    {
                        RS.sv.set(System.IO.File.GetLastWriteTimeUtc(path));
                    }
                }
                catch
                {
                    // A failure while reading the timestamps gives the same 0 as a missing file.
                    RS.sv.set(0);
                }
            }
            else
            {

                RS.sv.set(0);
            }

        }
    }

    public sealed class cfUInt64 : COREFunction
    {
        public override string Name { get { return "UInt64"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "UInt64 function takes one parameter!");
                return;
            }
            // Relies on an explicit conversion from the evaluated value to UInt64.
            RS.sv.set((UInt64)Params[0].Evaluate(paramStack));
        }
    }

    public sealed class cfStreamReadByte : COREFunction
    {
        public override string Name { get { return "StreamReadByte"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "StreamReadByte function takes one parameter!");
                return;
            }

            SputnikValue par = Params[0].Evaluate(paramStack);
            if (par.type == SVType.OBJECT && par.objType == SVObjType.STREAM)
            {
                try
                {
                    // Any stream object that is not a MemoryStream makes this cast throw, which
                    // the catch turns into 0.
                    System.IO.MemoryStream stream = (System.IO.MemoryStream)par.getObject();
                    // Stream.ReadByte returns -1 at end of stream, so end of data gives -1 while
                    // errors give 0.
                    RS.sv.set(stream.ReadByte());
                }
                catch
                {
                    RS.sv.set(0);
                }
                return;
            }

            RS.sv.set(0);
            return;

        }
    }

    public sealed class cfBinaryLen : COREFunction
    {
        public override string Name { get { return "BinaryLen"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "BinaryLen function takes one parameter!");
                return;
            }

            SputnikValue par = Params[0].Evaluate(paramStack);
            if (par.type == SVType.OBJECT && par.objType == SVObjType.BINARY)
            {
                RS.sv.set(((byte[])par.getObject()).Length);
                return;
            }

            // -1 marks a non-binary argument, keeping it distinct from an empty byte array, whose
            // length is 0.
            RS.sv.set(-1);
        }
    }
}
