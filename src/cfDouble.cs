/*
 * Implements double, which converts its single argument to a double through the value's explicit
 * conversion; any other argument count reports an error and leaves the result unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfDouble : COREFunction
    {
        public cfDouble()
        {
            // nothing
        }

        public override string Name
        {
            get { return "double"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 1 parameters.");
            }
            else
                RS.sv.Set((double)(paramStack.Pop(Params[0])));

        }
    }
}
