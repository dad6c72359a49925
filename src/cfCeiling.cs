/*
 * Returns the smallest whole number not below its single numeric argument, e.g. 2.1 gives 3 and
 * -2.1 gives -2.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfCeiling : COREFunction {
		public cfCeiling() {
		}

		public override string Name { get { return "Ceiling"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 1 parameter");
                return;
			}

            // Kept as the result when reading, converting or rounding the argument throws, because
            // the empty catch discards the exception.
            double rn = 0.0;
            try {
                rn = Math.Ceiling(Convert.ToDouble((double)Params[0].CDGet(paramStack)));
            } catch {
            }
            RS.sv.SetValue(rn);
		}
	};
}
