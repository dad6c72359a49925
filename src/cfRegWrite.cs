/*
 * Implements the script function regwrite. It checks that it receives one to four arguments and
 * reports a parameter-count error otherwise. It then reads each supplied argument as a string.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfRegWrite : COREFunction
    {
        public cfRegWrite()
            : base()
        {
        }

        public override string Name { get { return "regwrite"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // This condition accepts exactly the counts 1, 2, 3 and 4. Zero arguments or five or
            // more arguments are rejected with the error below.
            if (Params.Count != 1 && Params.Count != 2 && Params.Count != 3 && Params.Count != 4)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one, two, three, or four"));
                return;
            }
            // Each argument is dereferenced through paramStack before its string value is taken.
            // The later arguments are read only when the call actually supplied them.
            string s = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;

            if (Params.Count > 1)
            {
                string v1 = SputnikValue.DEREF_SV(Params[1], paramStack).stringValue;
            }
            if (Params.Count > 2)
            {
                string v2 = SputnikValue.DEREF_SV(Params[2], paramStack).stringValue;
            }
            if (Params.Count > 3)
            {
                string v3 = SputnikValue.DEREF_SV(Params[3], paramStack).stringValue;
            }

            Int32 cntParams = Params.Count;
        }

    }
}
