/*
 * This type test sets RS.sv to 1 when the single argument's value has SVType.UINT16, and to 0 for
 * anything else, INT16 included; its name comes from StringPool.
 */
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfIsVarUInt16 : COREFunction
    {
        public override string Name
        {
            get { return StringPool.ReadString(78235); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Wrong argument counts push an error to mystack and return with RS.sv unset.
            if (Params.Count != 1)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
                return;
            }

            SputnikValue v = core.up(Params[0], paramStack);
            if (core.getVariableType(v) == SVType.UINT16)
                RS.sv.setInt(1);
            else
                RS.sv.setInt(0);
        }
    }
}
