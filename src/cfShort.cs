/*
 * Script function that converts its single argument to a 16-bit signed value and stores it in the
 * result. The conversion relies on SputnikValue's explicit Int16 cast, so how out-of-range or
 * non-numeric values are handled depends on that cast rather than on this function.
 */
using System;
using System.Collections.Generic;
namespace Sputnik
{
    public sealed class cfShort : COREFunction
    {
        public cfShort() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "short";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            SputnikValue tmp;
            tmp = Params[0].getSV(paramStack);
            RS.sv.SetValueINT16((Int16)tmp);
            return;
        }
    }
}
