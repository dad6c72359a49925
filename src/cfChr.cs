/*
 * Implements the script function chr. It converts its single numeric argument to a one-character
 * string.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfChr : COREFunction
    {
        public cfChr()
            : base()
        {
        }

        public override string Name { get { return "chr"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //string chr(char)
            if (Params.Count != 1)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one"));
                return;
            }

            // The number is narrowed to a byte, so only codes 0 to 255 are expressible. The byte
            // is taken as the code point U+0000 to U+00FF, so 65 gives "A" and 233 gives "é".
            byte inputVal = (byte)SputnikValue.DEREF_SV(Params[0], paramStack).numberValue;

            try
            {
                RS.sv.Assign(((char)inputVal).ToString());
            }
            catch
            {
                RS.sv.Assign("");
            }
        }

    }
}
