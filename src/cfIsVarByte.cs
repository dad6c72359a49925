/*
 * Implements the script function isvarbyte, which evaluates its single argument and sets the
 * return value to 1 when the result's value type is BYTE and 0 otherwise.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Tells whether the given parameter is type Byte (UInt8).
	/// </summary>
    public sealed class cfIsVarByte : COREFunction
	{
		public cfIsVarByte()
		{
		}

	    public override string Name {
	        get { return "isvarbyte"; }
	    }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        // A wrong argument count pushes an error onto mystack and returns without setting RS.
	        if (Params.Count != 1)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, should be 1."));
	            return;
	        }

	        SputnikValue s = COREAccess.Compute(Params[0], paramStack);
	        if (s.ValType == SVType.BYTE)
	            RS.sv.SetValue(1);
	        else
	            RS.sv.SetValue(0);
	    }
	}
}
