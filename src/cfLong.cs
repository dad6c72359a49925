/*
 * Script function that takes exactly one argument, evaluates it and returns it converted through
 * svGetLong as a 64-bit integer; any other argument count raises a wrong-parameter-count error.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfLong : COREFunction
    {
        public override String Name
        {
            get { return "Long"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1) { mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR); return; }
            RS.sv.setL(Params[0].execute(paramStack).svGetLong());
        }
    }
}
