/*
 * Returns the numeric character code of a one-character string argument, so "A" yields 65 and is
 * stored in RS; Convert.ToChar throws a FormatException when the string is not exactly one
 * character long.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class IsAsciiFunction : COREFunction
    {
        public override string Name
        {
            get { return "isascii"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                set_error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, myFunctionName + " " + MagicStrings.PRINT_ERR_ARGS);
                return;
            }
            string a1 = (string)(Params[0].Get(ref paramStack));
            char ch = Convert.ToChar(a1);
            int x = Convert.ToInt32(ch);
            RS.sv.set(x);
        }
    }
}
