using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfDecryptString : COREFunction
    {
        public cfDecryptString() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "DecryptString";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not exactly 2 parms, throw error.

            if (Params.Count != 2)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 2 parameters.");
                return;
            }

            #endregion

            String s = Params[0].Compute(paramStack);
            String sK = Params[1].Compute(paramStack);

            // Both arguments are passed as text. What comes back is whatever
            // WinCrypt.DecryptString returns.
            SputnikValue.setSV(RS.sv, WinCrypt.DecryptString(s, sK) );
        }
    }
}
