/*
 * Implements "lcwords", which returns the string form of its single argument with every letter
 * lowercased, not only the first letter of each word.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfLCWords : COREFunction
    {
        public cfLCWords() { }
        public override String Name { get { return "lcwords"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            String szWords = Params[0].Call(paramStack).GetString();
            // ToLower follows the current culture's casing rules, so under a Turkish culture "I"
            // becomes a dotless "ı".
            szWords = szWords.ToLower();
            RS.sv.SetValue(szWords);
        }
    }
}
