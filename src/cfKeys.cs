/*
 * Implements keys, which builds a new array in the return value holding the keys of the array
 * argument: positional indices first, then the string keys of its map part.
 */
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Gets an array of this object's keys
	/// </summary>
	public sealed class cfKeys : COREFunction
	{
        public cfKeys()
		{
		}

	    public override string Name {
	        get { return "keys"; }
	    }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        if (Params.Count != 1)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, should be 1."));
	            return;
	        }

	        // The result array is set up before the type check, so a non-array argument yields an
	        // empty array.
	        COREAccess.CreateArray(RS.sv);
	        SVList retVal = COREAccess.GetArray(RS.sv);
		    COREAccess.CloneArray(retVal);
	        SputnikValue s = COREAccess.Compute(Params[0], paramStack);
		    SVList this_arr = COREAccess.GetArray(s);
		    if (COREAccess.GetSVType(s) == SVType.ARRAY)
	        {
		    	// Positional entries get consecutive integer keys from 0; a list of two items plus
		    	// key "a" gives 0, 1, "a".
		    	int k = 0;
		        foreach (SputnikValue i in COREAccess.GetArrayItems(this_arr))
		        {
		            COREAccess.AddNewArrayEntry(retVal, new SputnikValue(k));
		            k++;
		        }
		        foreach (KeyValuePair<string,SputnikValue> entry in COREAccess.GetArrayMap(this_arr))
		        {
		            COREAccess.AddNewArrayEntry(retVal, new SputnikValue(entry.Key));
		        }
	        }
		}
	}
}
