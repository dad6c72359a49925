/*
 * Script function isvaruint64(value) evaluates its one argument and returns 1 when its value type
 * is UINT64, else 0.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfIsVarUInt64 : Sputnik.COREFunction
    {
        public override string Name
        {
            get { return "isvaruint64"; }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any count other than one reports FUNCTION_WRONG_PARAM_COUNT and returns without
            // writing a result.
            if (Params.Count != 1)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "isvaruint64"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);
            if (sv.valueType == SVType.UINT64)
                RS.sv.setData((long)1);   //true
            else
                RS.sv.setData((long)0);
        }

    }
}
