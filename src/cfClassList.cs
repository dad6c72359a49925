/*
 * Implements the script function classlist, which returns an array of the uppercased IDs of the
 * interpreter's registered classes. With no argument it lists every class. With one argument it
 * lists only the IDs that match it: a regex argument is tested as a pattern, and any other value
 * is turned into a string and used as a substring filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfClassList : COREFunction
    {

        public override string Name
        {
            get	{ return "classlist"; }
        }

	
	    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
        	// The nested checks accept exactly zero or one argument.
        	if( Params.Count() != 0 )
 	        {
	        	if( Params.Count() != 1 )
	            {
	                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "expects 0 or 1 arguments.");
	                return;
	            }
	        }

            // The return value is turned into an array and emptied first, so the result holds only
            // the IDs added below.
            RS.sv.SetValueArray();
            SVList ls = RS.sv.GetArray();
            ls.Clear();
            switch (Params.Count())
            {
                case (0):
                    foreach (Class c in mystack.myInterp.classList.All())
                    {
                        ls.Add(c.ID.ToUpper());
                    }
                    break;
                default:
                    if (Params[0].type() == ComputableType.REGEX)
                    {
                        RegexVariable r = (RegexVariable)Params[0];
                        // The regex is recompiled against the caller's stack before use, so a
                        // pattern built from variables reflects their current values.
                        r.Recompile(paramStack);

                        foreach (Class c in mystack.myInterp.classList.All())
                        {
                            String ts = c.ID.ToUpper();
                            if (r.IsMatch(ts, mystack))
                            {
                                ls.Add(ts);
                            }
                        }
                    }
                    else
                    {
                        // Contains is case-sensitive and the IDs are uppercased, so a filter of
                        // "OBJ" matches "MYOBJ" but "obj" matches nothing.
                        String match = Params[0].value(paramStack).toString();
                        foreach (Class c in mystack.myInterp.classList.All())
                        {
                            String ts = c.ID.ToUpper();
                            if (ts.Contains(match))
                            {
                                ls.Add(ts);
                            }
                        }
                    }
                    break;
            }
         }      

    }
}
