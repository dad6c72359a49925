/*
 * Implements the script function BitOR. It converts each argument to an int, combines them all
 * with bitwise OR, and stores the result as a double in the return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfBitOR : COREFunction
    {
        public override string Name { get { return "BitOR"; } }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // With fewer than two arguments it sets an error and returns without touching RS.
            if (Params.Count() < 2)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires at least 2 parameters: Value1, Value2, [ValueN...]");
                return;
            }

            int ParamCount = Params.Count();
            // The first argument seeds the result, so arguments 5, 3 and 8 give 5 | 3 = 7, then 7
            // | 8 = 15.
            int Result = U.getInt(U.asObjRef(Params[0], paramStack));
            for (int i = 1; i < ParamCount; i++)
            {
                Result |= U.getInt(U.asObjRef(Params[i], paramStack));
            }

            U.setDbl(RS.sv, Result);
        }
    }
}
