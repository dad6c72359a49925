/*
 * Script function LC takes exactly one argument, converts its value to a string, lowercases it and
 * stores the result in RS.sv.
 */
using System;
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class LowerCaseFunction : COREFunction
    {
        public override string Name
        {
            get { return "LC"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // A wrong argument count records an error on mystack and leaves RS.sv unset.
            if (Params.Count != 1)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
                return;
            }

            string str = core.toStr(core.up(Params[0], paramStack)).ToLower();
            core.toVariable(RS.sv, str);
        }
    }
}
