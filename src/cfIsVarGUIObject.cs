/*
 * Implements isvarguiobject: the first argument is evaluated and yields 1 only if it is an object
 * whose object type is GUIOBJECT. An optional second argument narrows the test to one GUI object
 * type, compared by name.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
	/// <summary>
	/// Tells whether the given parameter is a GUI object.
	/// </summary>
	public sealed class cfIsVarGUIObject : COREFunction
	{
		public cfIsVarGUIObject()
		{
		}

	    public override string Name {
	        get { return "isvarguiobject"; }
	    }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        // One or two arguments are accepted; any other count pushes an error onto mystack and
	        // leaves RS unset.
	        if (Params.Count != 1 && Params.Count != 2)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, expected (1) Object and (2 optional) String"));
	            return;
	        }

	        SputnikValue s = COREAccess.Compute(Params[0], paramStack);
	        if (s.ValType == SVType.OBJECT)
	        {
		        if (s.ObjType == SVObjType.GUIOBJECT)
		        {
		        	if (Params.Count == 2)
		        	{
		        		// Both names are lowercased so the match ignores case; if the object's
		        		// type name were Button, a second argument of "BUTTON" would match.
		        		string type = COREAccess.Compute(Params[1], paramStack).StringValue.ToLower();
		        		GUIObject go = (GUIObject)s.Object();
		        		if (go.type.ToString().ToLower().Equals(type))
		        		{
				            RS.sv.SetValue(1);
		        		}
		        		else
		        		{
				            RS.sv.SetValue(0);
		        		}
		        	}
		        	else
		        	{
		        		RS.sv.SetValue(1);
		        	}
		        }
		        else
		        {
		            RS.sv.SetValue(0);
		        }
	        }
	        else
	        {
	            RS.sv.SetValue(0);
	        }
		}
	}
}
