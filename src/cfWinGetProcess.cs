/*
 * Implements winGetProcess. It finds windows the same way winGetHandle does, then asks user32 for
 * the process that owns the first match and returns that id, or 0 when no window matches.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace Sputnik {
    public sealed class cfWinGetProcess : COREFunction {
        public override string Name {
            get { return "winGetProcess"; }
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
            // A numeric first argument becomes the sputCrypto-prefixed, bracketed name, and any
            // other value is used as a string. A missing title becomes an empty string.
            String name = (param.IsNumericONLY()) ? myNames.sputCrypto + "[" + param.toNative() + "]" : param.toString();
            String title = Params.Count > 1 ? Scope.parse(Params[1], paramStack).toString() : "";

            List<WinFuncs.WindowItem> window = WinFuncs.GetWindowHandle(name, title);
            if (window.Count > 0) {
                WinFuncs.WindowItem win = window[0];
                UInt32 i = 0;
                // GetWindowThreadProcessId writes the owning process id into i. Its return value,
                // the thread id, is discarded.
                WinFuncs.GetWindowThreadProcessId(win.HWND, out i);
                // The unsigned id is widened to long, so ids above int.MaxValue stay positive.
                RS.sv.u = (long)i;
            }
            else RS.sv.u = 0;
        }
    }
}
