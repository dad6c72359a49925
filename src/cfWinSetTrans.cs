/*
 * Implements winSetTrans. It finds a window by name or class and title, then either turns its
 * layered extended style off or turns it on and sets an alpha for the whole window through user32.
 * A transparency of 255 or more on a window that is already layered removes the layered style, and
 * every other case applies the layered style plus alpha. It returns 1 when a window was found and
 * 0 when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace Sputnik {
    public sealed class cfWinSetTrans : COREFunction {

        #region -=[ User32 ]=-
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetLayeredWindowAttributes(IntPtr hwnd, uint crKey, byte bAlpha, uint dwFlags);

        public static int GWL_WNDPROC = (-4);
        public static int GWL_HINSTANCE = (-6);
        public static int GWL_HWNDPARENT = (-8);
        /// <summary>
        /// GWL_EXSTYLE (-20) selects the extended window style, which is read and written below.
        /// </summary>
        public static int GWL_STYLE = (-16);
        public static int GWL_EXSTYLE = (-20);
        public static int GWL_USERDATA = (-21);
        public static int GWL_ID = (-12);

        /// <summary>
        /// WS_EX_LAYERED is the extended-style bit that lets SetLayeredWindowAttributes take
        /// effect, and LWA_ALPHA makes that call apply bAlpha.
        /// </summary>
        public static uint WS_EX_LAYERED = 0x00080000;
        public static int LWA_ALPHA = 0x2;
        public static int LWA_COLORKEY = 0x1;
        #endregion -=-

        public override string Name {
            get { return "winSetTrans"; }
        }

        public override void Call(ref object myObject,
                                  ref ReturnStruct RS,
                                  List<Computable> Params,
                                  STACK paramStack,
                                  STACK mystack) {
            if (Params.Count != 3) {
                STACKError.stackErr(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    myNames.fmtErr(this.ToString(), "[name/class] [title/process AND title]  [transparency index]"));
                return;
            }
            try {
                SputnikValue param = Scope.parse(Params[0], paramStack);
                String name = (param.IsNumericONLY()) ? myNames.sputCrypto + "[" + param.toNative() + "]" : param.toString();
                String title = Params.Count > 1 ? Scope.parse(Params[1], paramStack).toString() : "";
                // toInt runs inside the try, so a conversion that throws ends in the catch with
                // result 0.
                int transIndex = (Scope.parse(Params[2], paramStack).toInt());

                List<WinFuncs.WindowItem> window = WinFuncs.GetWindowHandle(name, title);
                if (window.Count > 0) {
                    int cfg = GetWindowLong(window[0].HWND, GWL_EXSTYLE);
                    // The branch runs only when the bit is already set, so the XOR clears it. For
                    // example, cfg 0x00080100 becomes 0x00000100.
                    if (transIndex >= 255 && (cfg & (int)WS_EX_LAYERED) > 0) {
                        WinFuncs.WindowItem win = window[0];
                        int oldCFG = SetWindowLong(win.HWND, GWL_EXSTYLE, cfg ^ (int)WS_EX_LAYERED);
                    }
                    else {
                        WinFuncs.WindowItem win = window[0];
                        SetWindowLong(win.HWND, GWL_EXSTYLE, cfg | (int)WS_EX_LAYERED);
                        WinFuncs.WindowItem hWnd = window[0];
                        // The byte cast keeps only the low eight bits. 0 is fully transparent and
                        // 128 is about half, while a value such as 300 on a window that is not yet
                        // layered becomes 44.
                        bool oldCFG = SetLayeredWindowAttributes(hWnd.HWND, 0, (byte)transIndex, (uint)LWA_ALPHA);
                    }
                    // When no window matches, RS.sv.u is left unset rather than given 0.
                    RS.sv.u = 1;
                }
            }
            catch { 
                RS.sv.u = 0; 
            }
        }
    }
}
