using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    /// <summary>
    /// Script function unsetEnum: removes a defined enum from the interpreter by name, so later
    /// lookups of that name no longer find it.
    /// </summary>
    public sealed class cfUnsetEnum : COREFunction {
        public override string Name {
            get { return "unsetEnum"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            if (Params.Count != 1) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[enum/class name]"));
                return;
            }
            String str = Scope.parse(Params[0], paramStack).toString();
            // Quotes are stripped and the name lowercased so that it matches the key stored in enumList.
            str = myNames.stripQuotes(str).ToLower();
            // The lookup is by key; a name that is not present gives 0 along with a
            // CLASS_NOT_FOUND script error.
            if (mystack.myInterp.enumList.ContainsKey(str)) {
                // The result is set before the enum is removed, and it is 1 only when an entry
                // really was there.
                RS.sv.u = 1;
                mystack.myInterp.enumList.Remove(str);
            } else {
                RS.sv.u = 0;
                STACKError.stackErr(mystack, STACKErrors.CLASS_NOT_FOUND,
                    myNames.SputnikErr("1014 ", str, ": Class does not exist!"));
            }
        }
    }
}
