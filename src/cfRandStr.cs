/*
 * Implements the script function randstr, which passes the requested length to
 * SupportClass.randomString and returns the string it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfRandStr : COREFunction
    {

        public cfRandStr()
        {
        }

        public override string Name
        {
            get { return "randstr"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {

            if( Params.Count() != 1 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments.");
                return;
            }
            int max = 0;
            try
            {
                // If the argument cannot be converted, max stays 0.
                max = Params[0].value(paramStack).toInt();
            }
            catch
            {
            }
            // Zero, whether passed in or left by a failed conversion, becomes 1. Negative values
            // pass through unchanged.
            if (max == 0)
            {
                max = 1;
            }

            String rnd = SupportClass.randomString(max);
            RS.sv.set(rnd);

        }

    } // class cfRandStr
}
