/*
 * Reports the byte size of a DLLStruct script value by reading its TotalBytes and returning it as
 * a long; any other argument yields 0 along with an error.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfDLLStructGetSize : COREFunction {
		public cfDLLStructGetSize() {
		}

		public override string Name { get { return "_DLLStructGetSize"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 1 parameter");
                return;
			}

			SputnikValue myVar = Params[0].CDGet(paramStack);
            // Set first so that every failing path below still returns 0.
            RS.sv.SetValue(0L);

            // Both the value type and the object subtype must match before the cast to DLLStruct
            // is made.
            if (myVar.type == SVType.OBJECT) {
                if (myVar.Obj.Type == SVObjType.DLLSTRUCT) {
                    DLLStruct ds = (DLLStruct)myVar.Obj.oVal;
                    RS.sv.SetValue((long)ds.TotalBytes);
                    return;
                }
			}

            mystack.AddError(STACKErrors.OBJECT_NULL, this.Name + " function requires a non-null DLLStruct");
		}

	};
}
