/*
 * Implements the script function dec, which reads its single argument as a hexadecimal string and
 * returns its value as a 64-bit integer. Text that cannot be parsed gives 0 rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfDec : COREFunction
    {
        public cfDec()
        {
        }

        public override string Name
        {
            get { return "dec"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            if( Params.Count() != 1 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments.");
                return;
            }

            String szH = Params[0].value( paramStack ).toString();
            // Only a lowercase "0x" prefix is removed here, so "0x1A" becomes "1A" and parses to
            // 26.
            if( szH.StartsWith( "0x" ) )
            {
                szH = szH.Substring( 2 );
            }
            long lResult = 0;
            try
            {
                // Parses in base 16, so "ff" gives 255. On failure the catch leaves lResult at 0.
                lResult = System.Convert.ToInt64(szH, 16);
            }
            catch
            {
            }

            RS.sv.set(lResult);
        }
    }
}
