/*
 * Implements ubound, which reports a count for an array or the byte length of a binary object, and
 * returns -1 for any other value.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Gets the size of an array or binary object.
	/// </summary>
	public sealed class cfUBound : COREFunction
	{
		public cfUBound()
		{
		}

	    public override string Name {
	        get { return "ubound"; }
	    }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        if (Params.Count != 1 && Params.Count != 2)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, expected (1) Object and (2 optional) String"));
	            return;
	        }

	        SputnikValue s = COREAccess.Compute(Params[0], paramStack);
	        if (s.ValType == SVType.ARRAY)
	        {
	        	// The optional second argument selects what to count: 1 counts positional items
	        	// plus hash entries, 2 counts hash entries only, and any other value, or no
	        	// argument, counts positional items only.
	        	int which = Params.Count > 1 ? (int)COREAccess.Compute(Params[1], paramStack) : 0;
	        	int ret = 0;
	        	// For an array with three positional items and two keys, which 1 gives 5, which 2
	        	// gives 2, and which 0 gives 3.
	        	switch (which)
		        {
			        case 1: ret += COREAccess.GetArray(s).GetARRAY().Count;
			        		ret += COREAccess.GetArray(s).GetHASH().Count;
			        		break;
		        	case 2: ret += COREAccess.GetArray(s).GetHASH().Count;
		        			break;
		        	default: ret += COREAccess.GetArray(s).GetARRAY().Count;
		        			 break;
		        }
		        
				RS.sv.SetValue(ret);
	        }
	        else if (s.ValType == SVType.OBJECT && s.ObjType == SVObjType.BINARY)
	        {
	        	RS.sv.SetValue(((byte[])s.GetObject().oVal).Length);
	        }
	        else
	        {
	            RS.sv.SetValue(-1);
	        }
		}
	}
}
