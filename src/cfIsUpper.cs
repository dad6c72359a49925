/*
 * Implements the script function isupper, which returns 1 if every character of its argument's
 * string form is an uppercase letter and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfIsUpper : COREFunction
    {
        public cfIsUpper()
        {
        }

        public override string Name
        {
            get { return "isupper"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            if( Params.Count() != 1 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments.");
                return;
            }
            String a = Params[0].value( paramStack ).toString();
            // All returns true for an empty sequence, so the length check makes "" give 0. Digits
            // and spaces fail IsUpper, so "AB1" also gives 0.
            int ir = (a.Length > 0 && a.All(Char.IsUpper)) ? 1 : 0;

            RS.sv.set(ir);
        }
    }
}
