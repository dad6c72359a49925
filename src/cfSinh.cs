/*
 * Returns the hyperbolic sine of its one numeric argument, e.g. 0 gives 0.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfSinh : COREFunction {
		public cfSinh() {
		}

		public override string Name { get { return "Sinh"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 1 parameter");
                return;
			}

            // Remains the result if evaluating or converting the argument throws, since the empty
            // catch drops the exception.
            double rn = 0.0;
            try {
                rn = Math.Sinh(Convert.ToDouble((double)Params[0].CDGet(paramStack)));
            } catch {
            }
            RS.sv.SetValue(rn);
		}
	};
}
