/*
 * Implements the script function ascw. It returns the UTF-16 code of the first character of its
 * single argument as a long, or 0 when the string is empty.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfAscW : COREFunction
    {
        public cfAscW()
            : base()
        {
        }

        public override string Name { get { return "ascw"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //ulong ascw(string) - gets unicode ordinal of first 2-byte character
            if (Params.Count != 1)
            {
                // A wrong argument count is reported on the caller's stack, and the function
                // returns without assigning any result.
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one"));
                return;
            }

            string inputVal = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;
            if (inputVal.Length > 0)
            {
                // Only the first UTF-16 code unit is read, so "A" gives 65. A character outside
                // the basic plane yields just its high surrogate, and the UInt16 cast keeps the
                // value within 0 to 65535.
                RS.sv.Assign((long)(UInt16)inputVal[0]);
                return;
            }

            // An empty argument falls through to here and yields 0, the same result as a string
            // that starts with a NUL character.
            RS.sv.Assign((long)0);
        }

    }
}
