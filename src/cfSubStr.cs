/*
 * Implements the script function substr. It extracts part of a string starting at a 0-based index,
 * either to the end or for a given length. Any out-of-range request gives an empty string instead
 * of an error.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfSubstr : COREFunction
    {
        public cfSubstr()
            : base()
        {
        }

        public override string Name { get { return "substr"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //$dest = substr($src, $start, $len); 
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "two or three"));
                return;
            }

            // Empty is the default and also the fallback when Substring throws below.
            string sDest = "";

            if (Params.Count == 2)
            {
                string str = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;
                Int32 start = (Int32)SputnikValue.DEREF_SV(Params[1], paramStack).numberValue;
                try
                {
                    // The two-argument form takes everything from start onward: substr("hello", 2)
                    // gives "llo". A start equal to the length gives "", and a negative start or
                    // one past the length throws and leaves "".
                    sDest = str.Substring(start);
                }
                catch { }
            }
            else if (Params.Count == 3)
            {
                string str = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;
                Int32 start = (Int32)SputnikValue.DEREF_SV(Params[1], paramStack).numberValue;
                Int32 len = (Int32)SputnikValue.DEREF_SV(Params[2], paramStack).numberValue;
                try
                {
                    // substr("hello", 1, 3) gives "ell". A range that runs past the end, such as
                    // (4, 5), or a negative length throws, so the result stays "" rather than
                    // being clipped.
                    sDest = str.Substring(start, len);
                }
                catch { }
            }

            RS.sv.Assign(sDest);
        }

    }
}
