/*
 * Implements the script function win_minimize_all, which takes no arguments. It finds the
 * Shell_TrayWnd window and sends it a WM_COMMAND message carrying command 419. It writes nothing
 * to RS.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfWinMinimizeAll
    : COREFunction
    {
        public override string Name
        {
            get
            {
                return "win_minimize_all";
            }
        }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " Must be called with 0 parameters");
                return;
            }

            System.IntPtr dtp = WinFuncs.FindWindow("Shell_TrayWnd", null);
            Int32 cmnd;

            // FindWindow gives a zero handle when the window is absent, in which case no message
            // is sent and the call does nothing.
            if (dtp.ToInt64() > 0L)
            {
                uint WM_COMMAND = 273;
                cmnd = 419;
                WinFuncs.SendMessage(dtp, WM_COMMAND, cmnd, 0);
            }
        }
    }
}
