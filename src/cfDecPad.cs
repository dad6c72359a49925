/*
 * Left-pads the first argument's text with '0' characters until it is at least the requested
 * length, then returns the padded string to the script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Media;

namespace Sputnik
{
    public sealed class cfDecPad : COREFunction
    {
		public override string Name
		{
			get { return "var decPad(string hexInput, int length)"; }
		}
		
		public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count() != 2) {
				STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" expected 2 parameters.");
				return;
			}
			string dec = op.PEMDAS(Params[0],paramStack).ToString();
			int len = (int)op.PEMDAS(Params[1],paramStack);
			// Example: "7A" with length 4 becomes "007A". Text already at or past len, or a zero
			// or negative len, comes back unchanged.
			while(dec.Length<len)
			{
				dec = "0"+dec;
			}
			RS.sv.set(dec);
    	}
	}
}
