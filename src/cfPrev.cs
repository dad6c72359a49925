/*
 * Implements prev, which steps the internal pointer of an array argument back by one and returns 1
 * for any array and 0 for anything else.
 */
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Moves an array's pointer back by one.
	/// </summary>
	public sealed class cfPrev : COREFunction
	{
		public cfPrev()
		{
		}

	    public override string Name {
	        get { return "prev"; }
	    }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        if (Params.Count != 1)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, should be 1."));
	            return;
	        }
	        SputnikValue theVariable = COREAccess.Compute(Params[0], paramStack);
	        
	        if (COREAccess.GetSVType(theVariable) == SVType.ARRAY)
	        {
	            SVList myVariable = COREAccess.GetArray(theVariable);
		        // The pointer is not moved below 0, so calling prev at the first element leaves it
		        // there and still returns 1.
		        if (myVariable.Pointer > 0)
	            {
	                myVariable.Pointer--;
	            }
	            RS.sv.SetValue(1);
	        }
	        else
	        {
	            RS.sv.SetValue(0);
	        }
	        
		}
	}
}
