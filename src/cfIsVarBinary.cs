/*
 * Reports whether a script value holds a binary object, returning 1 for yes and 0 for no.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfIsVarBinary : COREFunction
   {
        public override string Name { get { return "IsVarBinary"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "IsVarBinary()"));
                return;
            }

            SputnikValue sv = Params[0].GetRValue(paramStack);
            // Both checks are needed because only values of type OBJECT carry an object whose Type
            // can be BINARY; strings, numbers and other objects all give 0.
            if (sv.GetVType() == SVType.OBJECT)
                if (sv.GetObject().Type == SVObjType.BINARY)
                    RS.sv.SetInt(1);
                else
                    RS.sv.SetInt(0);
            else
                RS.sv.SetInt(0);
        }
    }
}
