/*
 * Implements isVarSocket, which returns 1 in RS.sv.u only when its single argument evaluates to an
 * object value whose object type is SOCKET, and 0 for any other value.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;


namespace Sputnik {
    public sealed class cfIsVarSocket : COREFunction {
        public override string Name {
            get { return "isVarSocket"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            // A wrong argument count reports an error on mystack and sets no result.
            if (Params.Count != 1) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[object]"));
                return;
            }
            SputnikValue socketo = Scope.parse(Params[0], paramStack);
            // objType is consulted only after _type confirms an object, so strings, numbers and
            // arrays fall through to 0.
            if (socketo._type == SVType.OBJECT) {
                if (socketo.objType == SVObjType.SOCKET) {
                    RS.sv.u = 1;
                    return;
                }
            }
            RS.sv.u = 0;
        }
    }
}
