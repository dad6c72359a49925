/*
 * Implements the script function isSpace. It takes exactly one argument, evaluates it to a string,
 * runs myNames.isspace on it and returns the result as an integer in RS.sv.u.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    public sealed class cfIsSpace : COREFunction {
        public override string Name {
            get { return "isSpace"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            // A wrong argument count raises FUNCTION_WRONG_PARAM_COUNT on mystack and returns
            // without setting RS.
            if (Params.Count != 1) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[input string]"));
                return;
            }
            String str = Scope.parse(Params[0], paramStack).toString();
            // Convert.ToInt32 turns the check's result into the numeric value that scripts
            // receive.
            int n = Convert.ToInt32(myNames.isspace(str));
            RS.sv.u = n;
        }
    }
}
