/*
 * Implements winGetHandle. It looks up windows through WinFuncs.GetWindowHandle using a name or
 * class and an optional title, then returns the first match's handle as a 64-bit number, or 0 when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace Sputnik {
    public sealed class cfWinGetHandle : COREFunction {
        public override string Name {
            get { return "winGetHandle"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            if (Params.Count != 1 && Params.Count != 2) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[name/class] [title?]"));
                return;
            }
            SputnikValue param = Scope.parse(Params[0], paramStack);
            // A purely numeric first argument is not used as given. It is wrapped as
            // myNames.sputCrypto followed by its native value in square brackets, while any other
            // value is used in its string form.
            String name = (param.IsNumericONLY()) ? myNames.sputCrypto + "[" + param.toNative() + "]" : param.toString();
            // An omitted title is passed as an empty string.
            String title = Params.Count > 1 ? Scope.parse(Params[1], paramStack).toString() : "";

            List<WinFuncs.WindowItem> window = WinFuncs.GetWindowHandle(name, title);
            if (window.Count > 0) {
                WinFuncs.WindowItem win = window[0];
                // ToInt64 keeps the full handle value in 64-bit processes, where IntPtr is eight
                // bytes wide.
                RS.sv.u = win.HWND.ToInt64();
            } else RS.sv.u = 0;
        }
    }
}
