/*
 * Implements "isvarlong", which returns 1 when its single argument evaluates to a value whose
 * stored type is SVType.INT64 and 0 otherwise. Only the type is checked, so a string of digits
 * gives 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfIsVarLong : COREFunction
    {
        public cfIsVarLong() { }
        public override String Name { get { return "isvarlong"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            SputnikValue p = Params[0].Call(paramStack);
            if (p.type == SVType.INT64)
            {
                RS.sv.LongVal = 1;
            }
            else
            {
                RS.sv.LongVal = 0;
            }
        }
    }
}
