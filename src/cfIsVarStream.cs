/*
 * This type test sets RS.sv to 1 only when the single argument is an object value whose object
 * kind is SVObjType.STREAM, and to 0 otherwise; its script name is read from StringPool.
 */
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfIsVarStream : COREFunction
    {
        public override string Name
        {
            get { return StringPool.ReadString(78212); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
                return;
            }

            SputnikValue v = core.up(Params[0], paramStack);
            // Because of the short-circuit &&, getObjType is consulted only after the value is
            // known to be an OBJECT.
            if (core.getVariableType(v) == SVType.OBJECT && core.getObjType(v) == SVObjType.STREAM)
                RS.sv.setInt(1);
            else
                RS.sv.setInt(0);
        }
    }
}
