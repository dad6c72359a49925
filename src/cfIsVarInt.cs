/*
 * Tests the stored type tag of a script value and returns 1 only when it is a 32-bit integer, and
 * 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Media;

namespace Sputnik
{
    public sealed class cfIsVarInt : COREFunction
    {
		public override string Name
		{
			get { return "var isVarInt(var aVar)"; }
		}
		
		public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count() != 1) {
				STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" expected 1 parameters.");
				return;
			}
			SputnikValue var = op.PEMDAS(Params[0],paramStack);
			// The check looks at the tag, not the content, so a numeric string or a UINT16 value
			// yields 0.
			if(var.getType()==SVType.INT32)
				RS.sv.set(1);
			else
				RS.sv.set(0);
		}
	}
}
