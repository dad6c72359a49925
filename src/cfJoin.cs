/*
 * Implements join, which evaluates an array and an optional separator. It returns the string built
 * by the array's JoinSV, or an empty string when the first argument is not an array.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    public sealed class cfJoin : COREFunction {
        public override string Name {
            get { return "join"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            if (Params.Count != 1 && Params.Count != 2) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[array] [list?]"));
                return;
            }
            SputnikValue arrVar = Scope.parse(Params[0], paramStack);
            // A comma is the separator when only one argument is given. A second argument of any
            // type is used in its string form.
            String list = ",";
            if (Params.Count == 2) {
                list = Scope.parse(Params[1], paramStack).toString();
            }
            // The separator is evaluated even when the first argument turns out not to be an
            // array.
            if (arrVar._type == SVType.ARRAY) {
                RS.sv.s = arrVar.GetArray().JoinSV(list);
                return;
            }
            RS.sv.s = "";
        }
    }
}
