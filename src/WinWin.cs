/*
 * Script-callable built-ins find a window by title and optional text, then close, activate or test
 * its foreground state, or report whether a value has a given type. Each one checks its parameter
 * count first and, on a mismatch, records FUNCTION_WRONG_PARAM_COUNT on mystack and returns
 * without setting a result. The window functions build the title the same way and pass it with the
 * text to SharedFuncs.GetWindows. They act only on the first window returned. Results go to RS.sv
 * as 1L or 0L.
 */
using static Sputnik.SputnikProcess;
using System;
using System.Collections.Generic;
using System.Linq;


using Sputnik;
using SputnikWindowAPI;
using static SputnikWindowAPI.WinAPI;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// Closes the first matching window, and kills its owning process if the window does not accept
    /// the close message.
    /// </summary>
    public sealed class cfWinKill : COREFunction
    {
        public
        cfWinKill() { }

        public override string Name
        {
            get { return Macroses.KCfWinKill; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // The empty branch means one or two parameters are accepted, and execution falls
            // through to the code below. Any other count is an error.
            if (Params.Count() == 1 || Params.Count() == 2)
            {

            }
            else
            {
                mystack.stackErrorSet(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, mystack.PositionSummary(this, Macroses.KRoutine + Macroses.KMaxParOne + Macroses.KWinKill_post + Macroses.KMaxParTwo));
                return;
            }
            var title = paramStack.svGetC(Params[0]);
            // A STRING title is wrapped in Macroses.KMinOne on both sides. A title of any other
            // type is passed as its plain string value.
            var title_title = title.type == SVType.STRING ? Macroses.KMinOne + title.STRVAL() + Macroses.KMinOne : title.STRVAL();
            // With no second parameter, an empty text string is passed.
            var text = Params.Count() > 1 ? paramStack.svGetC(Params[1]).STRVAL() : "";
            List<WinFuncs.WindowItem> result = SharedFuncs.GetWindows(title_title, text);
            if (result.Count() > 0)
            {
                WinFuncs.WindowItem Wnd = result[0];

                int lpdwResult = 0;
                // WM_CLOSE is sent with SMTO_ABORTIFHUNG and a 500 ms timeout, so a hung window
                // cannot block the script. The window's reply in lpdwResult is not used.
                IntPtr kill_result = SendMessageTimeout(Wnd.HWND, (uint)WM_CLOSE, (UIntPtr)0, (IntPtr)0, WinFuncs.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 500, out lpdwResult);
                // SendMessageTimeout returns zero when it fails or times out. In that case the
                // process owning the window is ended by force.
                if (kill_result.ToInt64() <= 0)
                {
                    uint lpdwProcessId = 0;
                    uint ThreadID2 = GetWindowThreadProcessId(Wnd.HWND, out lpdwProcessId);
                    // The process ID comes from the window's owning thread. The returned thread ID
                    // is not used.
                    IntPtr myNOProcess = OpenProcess(ProcessAccess.AllAccess, false, (int)lpdwProcessId);

                    TerminateProcess(myNOProcess, (UIntPtr)0);
                    bool success = CloseHandle(myNOProcess);

                }
                // Waits WinFuncs.WinWaitDelay after acting on a window, whether it closed normally
                // or not.
                System.Threading.Thread.Sleep(WinFuncs.WinWaitDelay);
            }
            else
            {
                // 0L is set only when no window matched.
                RS.sv.Set(0L);                
            }
        }
    }

    /// <summary>
    /// Returns 1L when the first matching window is the current foreground window, otherwise 0L,
    /// including when nothing matches.
    /// </summary>
    public sealed class cfWinActive : COREFunction
    {
        public
        cfWinActive() { }

        public override string Name
        {
            get { return Macroses.KCfWinActive; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() == 1 || Params.Count() == 2)
            {

            }
            else
            {
                mystack.stackErrorSet(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, mystack.PositionSummary(this, Macroses.KRoutine + Macroses.KMaxParOne + Macroses.KWinActive_post + Macroses.KMaxParTwo));
                return;
            }
            var title = paramStack.svGetC(Params[0]);
            var title_tate = title.type == SVType.STRING ? Macroses.KMinOne + title.STRVAL() + Macroses.KMinOne : title.STRVAL();
            var text = Params.Count() > 1 ? paramStack.svGetC(Params[1]).STRVAL() : "";
            List<WinFuncs.WindowItem> result = SharedFuncs.GetWindows(title_tate, text);
            if (result.Count() > 0)
            {
                // The result is a handle comparison. A window that matches but is not first in the
                // list is never checked, even if it is in the foreground.
                IntPtr hwnd1 = GetForegroundWindow();
                WinFuncs.WindowItem Wnd = result[0];
                if (hwnd1 == Wnd.HWND)
                {
                    RS.sv.Set(1L);
                }
                else
                {
                    RS.sv.Set(0L);
                }
            }
            else
            {
                RS.sv.Set(0L);
            }
        }
    }

    /// <summary>
    /// Brings the first matching window to the foreground. Returns 1L on success, and 0L when
    /// nothing matches or activation fails.
    /// </summary>
    public sealed class cfWinActivate : COREFunction
    {
        public
        cfWinActivate() { }

        public override string Name
        {
            get { return Macroses.KCfWinActivate; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() == 1 || Params.Count() == 2)
            {

            }
            else
            {
                mystack.stackErrorSet(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, mystack.PositionSummary(this, Macroses.KRoutine + Macroses.KMaxParOne + Macroses.KWinActive_post + Macroses.KMaxParTwo));
                return;
            }
            var title = paramStack.svGetC(Params[0]);
            var title_title = title.type == SVType.STRING ? Macroses.KMinOne + title.STRVAL() + Macroses.KMinOne : title.STRVAL();
            var text = Params.Count() > 1 ? paramStack.svGetC(Params[1]).STRVAL() : "";
            List<WinFuncs.WindowItem> result = SharedFuncs.GetWindows(title_title, text);
            if (result.Count() > 0)
            {

                WinFuncs.WindowItem Wnd = result[0];

                // A minimized window is restored before activation. The return value of ShowWindow
                // is not checked.
                if (WinAPI.IsIconic(Wnd.HWND))
                {
                    bool us = WinAPI.ShowWindow(Wnd.HWND, WinFuncs.WindowShowStyle.Restore);
                }
                
                // SetForegroundWindow decides the result. If it returns false, 0L is set and the
                // method returns before 1L can be set.
                if(!WinAPI.SetForegroundWindow(Wnd.HWND))
                {
                    RS.sv.Set(0L);
                    return;
                }

                RS.sv.Set(1L);
            }
            else
            {
                RS.sv.Set(0L);
            }
        }
    }


    /// <summary>
    /// Returns 1L only when the single argument evaluates to a UINT32 value.
    /// </summary>
    public sealed class cfIsVarUInt : COREFunction
    {
        public
        cfIsVarUInt() { }

        public override string Name
        {
            get { return Macroses.KCfIsVarSInt; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.stackErrorSet(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, mystack.PositionSummary(this, Macroses.KRoutine + Macroses.KMaxParOne + Macroses.KIsVarSInt_post));
                return;
            }

            SputnikValue var = paramStack.svGetC(Params[0]);

            // The check looks only at the evaluated value's type tag, so no conversion is
            // attempted.
            if (var.type == SVType.UINT32)
            {
                RS.sv.Set(1L);
            }
            else
            {
                RS.sv.Set(0L);
            }
        }
    }

    //double
    public sealed class cfIsVarDouble : COREFunction
    {
        public
        cfIsVarDouble() { }

        public override string Name
        {
            get { return Macroses.KCfIsVarDouble; }
        }

        /// <summary>
        /// Same flow as cfIsVarUInt: one parameter is required, and the evaluated value's type tag
        /// is compared.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.stackErrorSet(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, mystack.PositionSummary(this, Macroses.KRoutine + Macroses.KMaxParOne + Macroses.KIsVarSInt_post));
                return;
            }

            SputnikValue var = paramStack.svGetC(Params[0]);

            // Only a DOUBLE type gives 1L. Numeric values of other types give 0L.
            if (var.type == SVType.DOUBLE)
            {
                RS.sv.Set(1L);
            }
            else
            {
                RS.sv.Set(0L);
            }
        }
    }
}
