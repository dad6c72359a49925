/*
 * Implements reverse, which evaluates its single argument as a string, passes it to
 * myNames.reverse and returns that string in RS.sv.s.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    public sealed class cfReverse : COREFunction {
        public override string Name {
            get { return "reverse"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            // With any count other than one, an error is pushed to mystack and this method leaves
            // RS.sv.s unset.
            if (Params.Count != 1) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[input string]"));
                return;
            }
            String s = myNames.reverse(Scope.parse(Params[0], paramStack).toString());
            RS.sv.s = s;
        }
    }
}
