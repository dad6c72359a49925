/*
 * Implements the script function Cosh, which returns the hyperbolic cosine of its single argument
 * as a double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfCosh : COREFunction
    {
        public override string Name { get { return "Cosh"; } }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 1 parameters: theValue");
                return;
            }

            double Z = 0;
            // Any exception thrown while reading or converting the argument is swallowed, so Z
            // stays 0 and the function returns 0 instead of raising an error.
            try
            {
                Z = (Math.Cosh((Double)U.getDbl(U.asObjRef(Params[0], paramStack))));
            }
            catch
            {
            }

            U.setDbl(RS.sv, Z);
        }
    }
}
