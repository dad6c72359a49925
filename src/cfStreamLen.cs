/*
 * Implements the script function StreamLen, which returns the byte length of a stream object, or
 * -1 if the argument is not a stream or cannot be read as one.
 */
#region

using System.Collections.Generic;
using System.IO;

#endregion

namespace Sputnik
{
    public sealed class cfStreamLen : COREFunction
    {
        public cfStreamLen() { }
        public override string Name => "StreamLen";
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    CV.ShowName(this, "StreamLen() requires 1 argument"));
                return;
            }
            SputnikValue sv1 = SputnikValue.Deref(Params[0], paramStack);
            // The -1 for a non-stream comes from the else branch rather than an error, so the
            // script can test for it without handling an exception.
            if ((SputnikValue.GetType(sv1) == SVType.OBJECT) && (SputnikValue.getObjType(SputnikValue.GetObject(sv1)) == SVObjType.STREAM))
                try
                {
                    // If this cast to MemoryStream fails, the exception is caught below and the
                    // result becomes -1.
                    MemoryStream stream = (MemoryStream)SputnikValue.GetObject(sv1);
                    SputnikValue.int2sv(RS.sv, stream.Length);
                }
                catch
                {
                    SputnikValue.int2sv(RS.sv, -1);
                }
            else
                SputnikValue.int2sv(RS.sv, -1);
        }
    }
}
