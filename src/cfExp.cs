/*
 * Implements a script function that returns e raised to its single argument, or sets a
 * wrong-parameter-count error on the stack and returns otherwise.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {
    public sealed class cfExp : COREFunction {
        public cfExp() { }

        public override string Name { get { return "Exp"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) { mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Formatted.label.FILL(Name, "1")); return; }

            // Stays 0 when evaluating or casting the argument throws, because the catch below
            // swallows every exception.
            double n = 0;

            try {
                n = Math.Exp((double)Params[0].GetSV(paramStack));
            } catch {
            }

            RS.sv.SetValue(n);
        }
    }
}
