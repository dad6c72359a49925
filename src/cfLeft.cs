/*
 * Implements the script function left, which returns the first N characters of its first argument.
 * N is taken from the second argument, and an empty string is returned when N does not fit the
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfLeft : COREFunction
    {

        public cfLeft()
        {
        }

        public override string Name
        {
            get { return "left"; }
        }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {

            if( Params.Count() != 2 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 2 arguments.");
                return;
            }
            String newSZ = "";

            String szData = Params[0].value( paramStack ).toString();
            int a_count = Params[1].value( paramStack ).toInt();
            try
            {
                // Substring throws when the count is negative or longer than the text. The catch
                // then keeps the empty default, so ("hello", 3) gives "hel" and ("hi", 5) gives
                // "".
                newSZ = szData.Substring(0, a_count);
            }
            catch
            {
            }

            RS.sv.set(newSZ);

        }

    }
}
