/*
 * Reports the object-type code of a script value: the wrapped object's Type, narrowed to a byte
 * and widened to int, or -1 when the value is not an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Media;

namespace Sputnik
{
    public sealed class cfGetVarOBJType : COREFunction
    {
		public override string Name
		{
			get { return "var getVarOBJType(var aVar)"; }
		}
		
		public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count() != 1) {
				STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" expected 1 parameters.");
				return;
			}
			SputnikValue var = op.PEMDAS(Params[0],paramStack);
			// The byte cast keeps every code in 0 to 255, so a real code can never equal the -1
			// marker.
			if(var.getType()==SVType.OBJECT)
				RS.sv.set((int)(byte)var.getObject().Type);
			else
				RS.sv.set(-1);
		}
	}
}
