/*
 * Implements streamread, which reads up to a given number of bytes from a stream object's current
 * position and returns them as a binary object. It returns 0 when the first argument is not a
 * stream or when the read fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sputnik
{
    public sealed class cfStreamRead : COREFunction
    {
        public cfStreamRead()
        {
            // nothing
        }

        public override string Name
        {
            get { return "streamread"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 2)
            {
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 2 parameters.");
                return;
            }
            SputnikValue p1 = paramStack.Pop(Params[0]);
            if (p1.Type == SVType.OBJECT)
            {
                if (p1.Object().Type == SVObjType.STREAM)
                {
                    try
                    {
                        // A negative count throws and makes the result 0.
                        int n = (int)paramStack.Pop(Params[1]);
                        MemoryStream m = p1.Object().stream();
                        byte[] b = new byte[n];
                        // Read advances the stream and may return fewer bytes than asked for. With
                        // 10 bytes at position 7 and a count of 5, it returns 3, and the buffer is
                        // trimmed to those 3.
                        n = m.Read(b, 0, n);
                        if (n < b.Length)
                            Array.Resize(ref b, n);
                        RS.sv.Set(b, SVObjType.BINARY);
                    }
                    catch { RS.sv.Set(0); }
                    return;
                }
            }
            RS.sv.Set(0);
        }
    }
}
