/*
 * Script function iskeyset(array, key) returns 1 when the first argument is an array whose
 * string-keyed hash contains the second argument's string form as a key, and 0 otherwise,
 * including for any non-array first argument.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfIsKeySet : Sputnik.COREFunction
    {
        public override string Name
        {
            get { return "iskeyset"; }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "iskeyset"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);
            if (sv.valueType == SVType.ARRAY)
            {
                // Only the hash part is checked, and the key expression is evaluated only after
                // the first argument is known to be an array.
                if (sv.toSVList().GetHASH().ContainsKey(paramStack.executeSV(Params[1]).sv_string))
                {
                    RS.sv.setData((long)1);   //true
                    return;
                }
            }

            RS.sv.setData((long)0);
        }

    }
}
