/*
 * Returns 1 when the argument, cast to string, equals the empty string, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
	public sealed class cfIsEmpty : COREFunction
	{		
		public override string Name
		{
			get { return "var isEmpty(var varName)"; }
		}
		
		public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count() != 1) {
				STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" expected 1 parameters.");
				return;
			}
			// The result is a script integer flag, not a boolean, as in the other predicate
			// functions.
			if((string)op.PEMDAS(Params[0],paramStack)=="") {
				RS.sv.set(1);
			} else {
				RS.sv.set(0);
			}
		}
	}
}
