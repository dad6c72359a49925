/*
 * Script function isvarchar(value) evaluates its single argument and returns 1 if the result has
 * the STRING value type, otherwise 0; a wrong argument count raises a stack error and leaves the
 * result unset.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfIsVarChar : Sputnik.COREFunction
    {
        public override string Name
        {
            get { return "isvarchar"; }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "isvarchar"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);
            if ((Byte)sv.valueType == (Byte)SVType.STRING)
                RS.sv.setData((long)1);   //true
            else
                RS.sv.setData((long)0);
        }

    }
}
