/*
 * Reports whether a script value is of string type, returning 1 or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfIsVarString : COREFunction
   {
        public override string Name { get { return "IsVarString"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "IsVarString()"));
                return;
            }

            SputnikValue sv = Params[0].GetRValue(paramStack);
            // Only the stored type is checked, so a number gives 0 even though it can be converted
            // to text; a wrong argument count registers an error instead.
            if (sv.GetVType() == SVType.STRING)
                RS.sv.SetInt(1);
            else
                RS.sv.SetInt(0);
        }
    }
}
