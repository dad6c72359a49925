/*
 * Implements the script function asc, which turns its single argument into a string and returns
 * the numeric code of its first character, or 0 when the string is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class AscFunction : COREFunction
    {
        public AscFunction()
        {
        }

        public override string Name
        {
            get { return "asc"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
    		if( Params.Count() != 1 )
    		{
	            mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments.");
	            return;
	        }
	        String value = Params[0].value( paramStack ).toString();
	        if (value.Length > 0)
	        {
	            // The byte cast keeps only the low 8 bits of the character, so "A" gives 65 and a
	            // character above 255 wraps.
	            RS.sv.set((byte)value[0]);
	        }
	        else
	        {
	            RS.sv.set(0);
	        }
        }
    }
}
