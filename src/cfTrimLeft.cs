/*
 * Strips leading characters from a string. With one argument it removes leading whitespace. With
 * two, it removes any leading run of characters that appear anywhere in the second argument's
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfTrimLeft : COREFunction
    {
		public override string Name
		{
			get { return "var trimLeft(string str,[string/array chars])"; }
		}
			
        public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1 && Params.Count() != 2)
            {
                STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expected 1 or 2 parameters.");
                return;
            }

            if (Params.Count() == 1)
            {
                string a = op.PEMDAS(Params[0], paramStack).ToString().TrimStart();
                RS.sv.set(a);
            }
            else if (Params.Count() == 2)
            {
                // The second argument is evaluated before the first.
                string tag = op.PEMDAS(Params[1], paramStack).ToString();
                string str = op.PEMDAS(Params[0], paramStack).ToString();
                // Each character of tag is a separate candidate, not a prefix: trimLeft("xyxabc",
                // "xy") gives "abc". An empty tag passes an empty array, so TrimStart falls back
                // to removing whitespace.
                str = str.TrimStart(tag.ToCharArray());
                RS.sv.set(str);
            }
        }
    }
}
