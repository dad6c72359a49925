/*
 * Script function that moves the position of a script STREAM object and returns the new position.
 * It returns 0 on a failure or when the first argument is not a stream. The second argument is the
 * offset, and an optional third names the origin, matched against GRYLLUSConstants values. The
 * stream object is cast to MemoryStream, so seeking works on its in-memory buffer.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfStreamSeek : COREFunction
    {
        public cfStreamSeek() : base()
        {
        }
        override public string Name
        {
            get
            {
                return "streamseek";
            }
        }
        override public void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            SputnikValue streamSV = Params[0].getSV(paramStack);
            if (streamSV.type == SVType.OBJECT)
            {
                if (streamSV.objType == SVObjType.STREAM)
                {
                    try
                    {
                        MemoryStream s = (MemoryStream)streamSV.objValue;
                        Int64 seekOffsetVal = Params[1].getSV(paramStack).getLong();
                        // With only two arguments the origin defaults to GRYLLUSConstants.BEGIN,
                        // so streamseek(s, 5) moves to position 5.
                        string whence = Params.Count > 2 ? Params[2].getSV(paramStack).getString() : GRYLLUSConstants.BEGIN;
                        SeekOrigin seekOrigin = SeekOrigin.Begin;
                        // A whence string that matches none of the three constants seeks from the
                        // beginning, exactly as BEGIN does.
                        switch (whence)
                        {
                        case GRYLLUSConstants.BEGIN : seekOrigin = SeekOrigin.Begin;
                        break;
                        case GRYLLUSConstants.END : seekOrigin = SeekOrigin.End;
                        break;
                        case GRYLLUSConstants.CURRENT : seekOrigin = SeekOrigin.Current;
                        break;
                        default : seekOrigin = SeekOrigin.Begin;
                        break;
                        }
                        // Seek returns the resulting absolute position; for example, on a 10-byte
                        // stream an offset of -2 from END gives 8. A resulting position below zero
                        // makes Seek throw, which the catch turns into 0.
                        RS.sv.setLong(s.Seek(seekOffsetVal, seekOrigin));
                    }
                    catch
                    {
                        RS.sv.setLong(0);
                    }
                    return;
                }
            }
            // Reached when the first argument is not an object, or is an object but not a STREAM.
            RS.sv.setLong(0);
        }
    }
}
