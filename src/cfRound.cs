/*
 * Rounds a number to a given count of decimal places, with halves going away from zero; Call
 * checks the argument count and passes the value and the optional place count to CustomRound.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfRound : COREFunction {
		public cfRound() {
		}

		public override string Name { get { return "Round"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count > 2 || Params.Count <= 0) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 1 or 2 parameters");
                return;
			}
			if (Params.Count == 1) {
				RS.sv.SetValue(CustomRound(Params.Count, Convert.ToDouble((double)Params[0].CDGet(paramStack)), 0));
                return;
            }
            if (Params.Count == 2) {
				RS.sv.SetValue(CustomRound(Params.Count, Convert.ToDouble((double)Params[0].CDGet(paramStack)), Convert.ToDouble((double)Params[1].CDGet(paramStack))));
            }
		}
		/// <summary>
		/// Scales by 10 to the power of the decimals, shifts by 0.5 toward the value's sign and
		/// truncates toward zero; e.g. 1.25 with 1 decimal gives floor(12.5 + 0.5) / 10 = 1.3, and
		/// -2.5 with no decimals gives ceil(-3) = -3.
		/// </summary>
		public double CustomRound(int vParamSize, double vParam1, double vParam2) {
			int decimals;
			if (vParamSize == 1) {
                decimals = 0;
            } else {
                // The cast truncates a fractional place count, so 1.9 acts as 1.
                decimals = (int)vParam2;
            }
			double p = (double)Math.Pow(10, decimals);
			if (vParam1 >= 0) {
                return Math.Floor((vParam1 * p) + 0.5) / p; 
            } else {
                return Math.Ceiling((vParam1 * p) - .5) / p;
            }
		}
	};
}
