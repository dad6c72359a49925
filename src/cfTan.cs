/*
 * Implements the script function tan, returning Math.Tan of its single argument, which is taken as
 * radians.
 */
using System;
using System.Collections.Generic;
namespace Sputnik
{
    public sealed class cfTan : COREFunction
    {
        public cfTan()
        {
        }

        public override string Name
        {
            get { return "tan"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {

            if (Params.Count != 1)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, GeneralUtils.captionString(this) + " must be called with one parameter");
                return;
            }
            double resultval = 0;
            // If the value cannot be cast to double, the exception is swallowed and the result
            // stays 0, so the script receives 0 rather than an error.
            try
            {
                resultval = Math.Tan((double)paramStack.Dereference(Params[0]));
            }
            catch
            {
            }
            RS.sv.assign(resultval);
        }
    }

};
