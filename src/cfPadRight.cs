/*
 * Right-pads a string to a given length with the first character of the pad argument, and returns
 * the result to the script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfPadRight : COREFunction
    {
		public override string Name
		{
			get { return "var padRight(string str, string char/int padChar, int length)"; }
		}
			
        public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 3)
            {
                STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expected 3 parameters.");
                return;
            }
            string str = op.PEMDAS(Params[0], paramStack).ToString();
            string c = op.PEMDAS(Params[1], paramStack).ToString();
            int length = (int)op.PEMDAS(Params[2], paramStack);
            // Only the first character is used: padRight("ab", "xyz", 5) gives "abxxx". An empty
            // pad string returns str unchanged. A length at or below str's length also leaves it
            // unchanged, and a negative length makes PadRight throw ArgumentOutOfRangeException.
            if (c.Length > 0)
                RS.sv.set(str.PadRight(length, c[0]));
            else
                RS.sv.set(str);
        }
    }
}
