using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace Sputnik


{

public sealed  class cfUnsetFunction : COREFunction
{
public cfUnsetFunction () { }

    public override string Name { get { return "unset"; }}
    public override void Call (ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
     {
         if (Params.Count != 1) 
         {
           mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + ":" + Values.mspeer); return;
         }
         
         string func = MyInterpreter.GetString (Params[0].Execute (paramStack));
         // Lookup is by lower-cased name, so "Foo" and "foo" remove the same function.
         func = func.ToLower ();

         Function f = mystack.myInterp.fList.FindFunctionByName (func);
         
         // Returns 1 when a function was removed, 0 with an error set when none matched.
         if (f != null) { RS.sv.set (1L); mystack.myInterp.fList.RemoveFunction(f); }
         else           
		 { 
			RS.sv.set (0L); 
			mystack.SetError(STACKErrors.FUNCTION_NOT_FOUND,"Error: Couldn't remove function since '"+func+"' doesn't exist."); 
		}
     }
}
}
