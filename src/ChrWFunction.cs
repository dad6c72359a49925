/*
 * Implements the script function chrw, which casts its single argument to a 16-bit integer and
 * returns the one-character string with that code, or an empty string if the conversion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class ChrWFunction : COREFunction
    {
        public ChrWFunction()
        {
        }

        public override string Name
        {
            get { return "chrw"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            if( Params.Count() != 1 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments.");
                return;
            }
            Int16 i16 = 0;
            // The cast happens outside the try block, so a failure here is not caught by the
            // fallback below.
            i16 = (Int16)Params[0].value( paramStack );
            try
            {
                // Casting Int16 to char reinterprets the bits, so 65 gives "A" and -1 gives the
                // character 0xFFFF.
                RS.sv.set(((char)i16).ToString());
            }
            catch
            {
            	RS.sv.set("");
            }
        }
    }
}
