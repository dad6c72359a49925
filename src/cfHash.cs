/*
 * Implements "hash", which returns String.GetHashCode of its single argument's string form, a
 * 32-bit value widened to long.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;


namespace Sputnik
{
    public sealed class cfHash : COREFunction
    {
        public cfHash() { }
        public override String Name { get { return "hash"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            string szValue = Params[0].Call(paramStack).GetString();

            // The result can be negative and is not guaranteed to stay the same across runtimes or
            // processes.
            RS.sv.LongVal = szValue.GetHashCode();
        }
    }
}
