/*
 * Script function values(array) returns a new array of copies of the argument's values: list
 * entries first in their order, then the hash entries' values in the hash's enumeration order,
 * with keys dropped.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfValues : Sputnik.COREFunction
    {
        public override string Name
        {
            get { return "values"; }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "sizeof"));
                return;
            }

            // The result becomes an empty array before the argument is examined, so a non-array
            // argument yields an empty array rather than a leftover value.
            RS.sv.SetValueArray();
            SVList svl = RS.sv.toSVList();
            svl.lArray.Clear();

            SputnikValue tmp = paramStack.executeSV(Params[0]);
            SVList tmpList = tmp.toSVList();
            if(tmp.valueType == SVType.ARRAY)
            {
                foreach (SputnikValue sv in tmpList.lArray)
                    svl.lArray.Add(new SputnikValue(sv, false));

                foreach (KeyValuePair<String, SputnikValue> sv in tmpList.GetHASH())
                    svl.lArray.Add(new SputnikValue((SputnikValue)sv.Value, false));

            }

        }

    }
}
