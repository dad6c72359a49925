/*
 * Returns a random number whose form depends on the argument count: no arguments, an upper bound
 * only, a lower and an upper bound, or an integer draw. Every draw comes from the rand generator
 * held on mystack.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
	public sealed class cfRandom : COREFunction {
		public cfRandom() {
		}

		public override string Name { get { return "Random"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 0 && Params.Count != 1 && Params.Count != 2 && Params.Count != 3) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 0, 1, 2 or 3 parameters");
                return;
			}
            if (Params.Count == 0) {
                RS.sv.SetValue(mystack.rand.NextDouble());
                return;
            }
            if (Params.Count == 1) {
                // The single argument is passed as the upper bound, with 0.0 as the lower bound.
                RS.sv.SetValue(mystack.rand.NextDouble(0.0, Convert.ToDouble((double)Params[0].CDGet(paramStack))));
                return;
            }
            if (Params.Count == 2) {
                RS.sv.SetValue(mystack.rand.NextDouble(Convert.ToDouble((double)Params[0].CDGet(paramStack)), Convert.ToDouble((double)Params[1].CDGet(paramStack))));
                return;
            }
            if (Params.Count == 3) {
                // The two bounds are converted with Convert.ToInt32, which rounds halves to even,
                // and the integer from rand.Next is returned as a double.
                RS.sv.SetValue((double)mystack.rand.Next(Convert.ToInt32((double)Params[0].CDGet(paramStack)), Convert.ToInt32((double)Params[1].CDGet(paramStack))));
            }
		}
	};
}
