/*
 * Script function IsIndexSet gives 1 when the first argument is an array that holds the integer
 * key from the second argument, and 0 otherwise.
 */
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfIsIndexSet : COREFunction
    {
        public override string Name
        {
            get { return "IsIndexSet"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3352));
                return;
            }

            SputnikValue v = core.up(Params[0], paramStack);

            // Because of the short-circuit &&, a non-array first argument yields 0 without the
            // second argument ever being evaluated.
            if (core.getVariableType(v) == SVType.ARRAY && core.toList(v).ContainsKey(core.toInt(core.up(Params[1], paramStack))))
                RS.sv.setInt(1);
            else
                RS.sv.setInt(0);
        }
    }
}
