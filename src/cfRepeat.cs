/*
 * Implements the script function repeat, which repeats the string form of its first argument as
 * many times as the second argument says. An optional third argument picks the result shape: a
 * positive value gives an array of copies, and zero, a negative value or no third argument gives
 * one joined string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sputnik
{
    public sealed class cfRepeat :COREFunction
    {

        public override string Name
        {
            get { return "repeat"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            if( Params.Count() != 2 && Params.Count() != 3 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "expects 2 or 3 arguments.");
                return;
            }
            String szTxt = Params[0].value( paramStack ).toString();
            int iRepeat = Params[1].value( paramStack ).toInt();
            int iSep = 0;
            if( Params.Count() >= 3)
	        {
                iSep = Params[2].value(paramStack).toInt();
    	    }
            // For example, ("ab", 3) returns "ababab" and ("ab", 3, 1) returns an array of three
            // "ab" elements. A repeat count of zero or less gives an empty string or an empty
            // array.
            if (iSep > 0)
            {
                RS.sv.SetValueArray();
                SVList ls = RS.sv.GetArray();
                ls.Clear();
                for (int i = 0; i < iRepeat; i++)
                {
                    ls.Add(szTxt);
                }
            }
            else
            {
                StringBuilder b = new StringBuilder();
                for (int i = 0; i < iRepeat; i++)
                {
                    b.Append(szTxt);
                }
                RS.sv.set(b.ToString());
                // The builder is emptied and released only after its text has been copied into the
                // result.
                b.Length = 0;
                b.Capacity = 0;
                b = null;
            }

        }
    }
}
