/*
 * Script function int64 takes exactly one argument and returns it converted by ParseInt64. Any
 * other argument count is reported through mystack.AddERROR, and no result is set.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfInt64 : COREFunction
    {
        public override string Name
        {
            get { return "int64"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " requires 1 argument. Please see the documentation for proper usage.");
                return;
            }

            RS.sv.SetData(myUTILs.STRINGs.ParseInt64(Params[0].GetItem(paramStack)));
            return;
        }
    }
}
