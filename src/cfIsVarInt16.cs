/*
 * Implements isvarint16, which evaluates its single argument and returns 1 when the value type is
 * INT16 and 0 for any other type.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
	public sealed class cfIsVarInt16 : COREFunction
	{
		/// <summary>
		/// Tells whether the given parameter is type Int16.
		/// </summary>
		public cfIsVarInt16()
		{
		}

	    public override string Name {
	        get { return "isvarint16"; }
	    }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        // With any count other than one, an error goes onto mystack and RS is left untouched.
	        if (Params.Count != 1)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, should be 1."));
	            return;
	        }

	        SputnikValue s = COREAccess.Compute(Params[0], paramStack);
	        if (s.ValType == SVType.INT16)
	            RS.sv.SetValue(1);
	        else
	            RS.sv.SetValue(0);
	    }
	}
}
