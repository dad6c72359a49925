/*
 * Implements "hex", which formats its first argument as uppercase hexadecimal of a fixed width: 8
 * digits by default, or the count given by a second argument, up to 16. Util_ConvHex builds the
 * digits and reports whether the value fit. With one argument, a value that does not fit leaves RS
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfHex : COREFunction
    {
        public cfHex() { }
        public override String Name { get { return "hex"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count != 1) && (Params.Count != 2))
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            // Any failure while evaluating or converting the arguments is caught below and yields
            // an empty string.
            try
            {
                if (Params.Count == 1)
                {
                    long uVal = (long)Params[0].Call(paramStack);
                    String szRes = "";

                    if (cfHex.Util_ConvHex(uVal, ref szRes, 8))
                    {
                        RS.sv.SetValue(szRes);
                    }
                    return;
                }

                if (Params.Count == 2)
                {
                    int iDigits = Params[1].Call(paramStack).GetInt();
                    long uVal = (long)Params[0].Call(paramStack);
                    String szRes = "";

                    // More than 16 digits would go past a 64-bit value, so an empty string is
                    // returned instead.
                    if (iDigits > 16)
                    {
                        RS.sv.SetValue("");
                        return;
                    }

                    if (cfHex.Util_ConvHex(uVal, ref szRes, iDigits))
                    {
                        RS.sv.SetValue(szRes);
                    }
                    RS.sv.SetValue(szRes);

                    return;
                }
            }
            catch
            {
                RS.sv.SetValue("");
                return;
            }
        }

        /// <summary>
        /// Each step prepends the digit for val &amp; 15 and then shifts val right by 4, so exactly
        /// iDigits characters come out, padded with zeros. Example: 255 with 4 digits gives "00FF"
        /// and returns true, while 0x1FF with 2 digits leaves val at 1 and returns false. A
        /// negative value shifts arithmetically and stays below zero, so -1 with 8 digits returns
        /// true with "FFFFFFFF".
        /// </summary>
        public static bool Util_ConvHex(long uVal, ref String szBuffer, int iDigits)
        {
            char[] strHex = "0123456789ABCDEF".ToCharArray();

            long remainder;
            long val = uVal;
            int i;
            for (i = iDigits - 1; i >= 0; i--)
            {
                remainder = val & 15;
                szBuffer = strHex[remainder] + szBuffer;
                val >>= 4;
            }

            if (val > 0) //overflow
            {
                return false;
            }
            
            return true;
        }
    }
}
