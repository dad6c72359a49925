/*
 * Implements trimright, which removes trailing characters from the string form of its first
 * argument and stores the result as the return string.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Trims the end of the string.
	/// </summary>
	public sealed class cfTrimRight : COREFunction
	{
		public cfTrimRight()
		{
		}
	    public override string Name {
	        get { return "trimright"; }
	    }
	    
	    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)	    
	    {
	        if (Params.Count != 1 && Params.Count != 2)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, expected (1) Object and (2 optional) String"));
	            return;
	        }

	        if (Params.Count == 1)
	        {
		        // TrimEnd with an empty character array removes trailing white space, as defined
		        // by .NET.
		        string win = COREAccess.Compute(Params[0], paramStack).StringValue.TrimEnd(new char[0]);
		        
		        COREAccess.SetString(RS.sv, win);
	        }
	        else if (Params.Count == 2)
	        {
	        	// The second argument is evaluated before the first and its characters act as a
	        	// set, so trimming "abc;;," with ";," gives "abc".
	        	string ahkWin = COREAccess.Compute(Params[1], paramStack).StringValue;
		        string win = COREAccess.Compute(Params[0], paramStack).StringValue.TrimEnd(ahkWin.ToCharArray());
		        COREAccess.SetString(RS.sv, win);
	        }
			
	    }
	}
}
