/*
 * Implements the script function Free, which releases a block of COM task memory at an address
 * passed in by the script and returns 1 or 0. The address arrives as a script number and is turned
 * back into a native pointer before it is freed.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion

namespace Sputnik
{
    public sealed class cfFree : COREFunction
    {
        public cfFree() { }
        public override string Name => "Free";

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            // int result = Free( DLLPTR ) 
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    CV.ShowName(this, "Free() requires 1 argument"));
                return;
            }

            IntPtr ptr = (IntPtr)0;
            // The argument is read as a long so that the full width of a pointer value can be
            // carried into the IntPtr.
            NativeCV.int2IntPtr(ref ptr, SputnikValue.Deref(Params[0], paramStack).ToLong());
            // Any exception from the release is caught and reported as 0 instead of reaching the
            // script.
            try
            {
                Marshal.FreeCoTaskMem(ptr);
                SputnikValue.int2sv(RS.sv, 1);
            }
            catch
            {
                SputnikValue.int2sv(RS.sv, 0);
            }
        }
    }
}
