/*
 * Script function IsDeclared sets RS.sv to 1 if VariableTable finds a variable of the given name
 * and 0 otherwise. An optional second argument chooses the scope that is searched.
 */
using System;
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfIsDeclared : COREFunction
    {
        public override string Name
        {
            get { return "IsDeclared"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // One or two arguments are accepted; any other count adds an error to mystack and
            // leaves RS.sv untouched.
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3491));
                return;
            }

            // The name is lowercased before lookup, so "MyVar" and "myvar" are checked as the same
            // name.
            string sVariable = core.toStr(core.up(Params[0], paramStack)).ToLower();

            // Without a second argument the mode is 0, which falls to the default branch.
            int Type = (Params.Count > 1) ? core.toInt(core.up(Params[1], paramStack)) : 0;

            switch (Type)
            {
                case 1:
                    SputnikValue local = VariableTable.GetSVLocal(sVariable, mystack);
                    if (local != null)
                        RS.sv.setInt(1);
                    else
                        RS.sv.setInt(0);
                    break;

                case 2:
                    SputnikValue global = VariableTable.GetSVGlobal(sVariable, mystack);
                    if (global != null)
                        RS.sv.setInt(1);
                    else
                        RS.sv.setInt(0);
                    break;

                // Any mode other than 1 (local) or 2 (global), such as 0 or 7, searches
                // VarScope.ANY.
                default:
                    SputnikValue dec = VariableTable.GetSV(VarScope.ANY, sVariable, mystack);
                    if (dec != null)
                        RS.sv.setInt(1);
                    else
                        RS.sv.setInt(0);
                    break;
            }
        }
    }
}
