/*
 * Computes the bitwise AND of two or more numeric arguments, folding each one into a running
 * 32-bit integer and returning the result as a double.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfBitAND : COREFunction {
		public cfBitAND() {
		}

		public override string Name { get { return "BitAND"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count < 2) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires at least 2 parameters");
                return;
            }

            int z = Params.Count;
            // Convert.ToInt32 rounds halves to the even neighbour and throws for values outside
            // the Int32 range; e.g. BitAND(6.5, 3) gives 6 & 3 = 2.
            int rn = Convert.ToInt32((double)Params[0].CDGet(paramStack));
            for (int i = 1; i < z; i++) {
                rn &= Convert.ToInt32((double)Params[i].CDGet(paramStack));
            }
            RS.sv.SetValue((double)rn);
        }
    };
}
