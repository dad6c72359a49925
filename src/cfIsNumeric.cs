/*
 * Implements isNumeric, which evaluates its single argument and returns 1 in RS.sv.u when
 * IsNumericONLY reports true, otherwise 0.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    public sealed class cfIsNumeric : COREFunction {
        public override string Name {
            get { return "isNumeric"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            // Any count other than one reports FUNCTION_WRONG_PARAM_COUNT and leaves RS unset.
            if (Params.Count != 1) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[input]"));
                return;
            }
            // The evaluated value is tested as it is, without first turning it into a string as
            // isAlpha and isSpace do.
            SputnikValue number = Scope.parse(Params[0], paramStack);
            RS.sv.u = number.IsNumericONLY() ? 1 : 0;
        }
    }
}
