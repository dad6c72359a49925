/*
 * Polls until the window matching a title and optional text is not the foreground window, or until
 * a timeout runs out. Each pass looks the window up again, compares the first match with
 * GetForegroundWindow, and otherwise sleeps WinWaitDelay milliseconds. It returns 1 once the
 * window is not active and 0 on timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Sputnik {
    public sealed class cfWinWaitNotActive : COREFunction
   {
        public override string Name { get { return "WinWaitNotActive"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1 && Params.Count() != 2 && Params.Count() != 3)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "WinWaitNotActive()"));
                return;
            }

            SputnikValue title = Params[0].GetRValue(paramStack);

            String titleStr = title.isVarString() ? AUX.mySprintf("{0}", title.GetVarString(), "") : title.ConvertToString();
            String text = Params.Count() > 1 ? Params[1].GetRValue(paramStack).ConvertToString() : "";
            // The timeout is given in seconds and turned into milliseconds below, so 2 becomes
            // 2000.
            int timeoutSeconds = Params.Count() > 2 ? Params[2].GetRValue(paramStack).GetInt() : 0;
            // Only an omitted timeout disables it; an explicit 0 still counts as a timeout.
            bool noTimeout = Params.Count() < 3;
            timeoutSeconds = timeoutSeconds * 1000;

            while (true)
            {
                // This is checked before any window lookup, so a timeout of zero or negative
                // returns 0 without polling; an omitted one waits without end.
                if (timeoutSeconds <= 0 && !noTimeout)
                {
                    RS.sv.SetInt(0);
                    return;
                }
                // If no window matches, none of them can be active, so the result is 1.
                List<WinFuncs.WindowItem> winlist = WinFuncs.GetWindow(titleStr, text);
                if (winlist.Count == 0)
                {
                    RS.sv.SetInt(1);
                    return;
                }
                IntPtr current = WinFuncs.GetForegroundWindow();
                // Only the first matching window is compared, so another active match does not
                // keep the loop waiting.
                WinFuncs.WindowItem wi = winlist[0];
                if (current != wi.HWND)
                {
                    RS.sv.SetInt(1);
                    return;
                }
                // The budget shrinks by the delay before each sleep, so 2000 ms runs out after
                // 2000 divided by WinWaitDelay passes, rounded up.
                timeoutSeconds -= WinFuncs.WinWaitDelay;
                Thread.Sleep(WinFuncs.WinWaitDelay);
            }
        }
    }
}
