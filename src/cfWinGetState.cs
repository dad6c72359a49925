/*
 * Reports a window's state to a script as a bit set. It finds windows by title, or by numeric
 * handle, plus optional content text. It takes the first match and ORs in flags for found,
 * visible, enabled, active, minimized and maximized, and it returns 0 when nothing matches. The
 * whole call runs under cfDLLCall's shared lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using static Sputnik.WinFuncs;

namespace Sputnik
{
    public sealed class cfWinGetState : COREFunction
    {
        /// <summary>
        /// Cached delegate, bound from cfDLLCall's loaded library on the first call. Binding
        /// happens inside the lock, so two threads cannot bind it at the same time.
        /// </summary>
        public static DLLCallDelegate DLLCall = null;
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int DLLCallDelegate(int ParamCount,
                                                    string szTitle,
                                                     string szText);

		public override string Name
		{
			get { return "var WinGetState(string Title[,string Content])"; }
		}
		
        public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            lock (cfDLLCall.myLock)
            {
                if (Params.Count() != 1 && Params.Count() != 2)
                {
                    STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expected 1 or 2 parameters.");
                    return;
                }
                if (DLLCall == null)
                {
                    DLLCall = cfDLLCall.theDLL.GetUnmanagedFunction<DLLCallDelegate>("_winGetState@8");
                }
                SputnikValue Title = (Params.Count() == 0) ? new SputnikValue() : op.PEMDAS(Params[0], paramStack);
                // A purely numeric title becomes a handle selector, so 1234 turns into
                // "[HANDLE:1234]". Any other value is matched as title text.
                string szTitle = Title.IsNumericONLY() ? ("[HANDLE:" + Title.ToLong() + "]") : (Title.ToString());
                // With no second argument, the content filter is the empty string.
                string szContent = (Params.Count() > 1) ? (op.PEMDAS(Params[1], paramStack).ToString()) : (("").ToString());
                
                List<WindowItem> wH = WinFuncs.WindowItem.GetAllWindowsFromProcessInvocation(szTitle, szContent);

				// Only the first window in the list is examined, and any further matches are
				// ignored.
				if (wH.Count > 0)
				{
					WindowItem wi = wH[0];
					// Every match starts from L_FOUND, and each test below adds its own bit
					// independently.
					int flag = (int)WinFuncs.WindowItem.GetWinFuncsLic.L_FOUND;
					if (WinFuncs.WindowItem.IsWindowVisible(wi.HWND))
					{
						flag |= (int)WinFuncs.WindowItem.GetWinFuncsLic.L_VISIBLE;
					}
					if (WinFuncs.WindowItem.IsWindowEnabled(wi.HWND))
					{
						flag |= (int)WinFuncs.WindowItem.GetWinFuncsLic.L_ENABLED;
                    }
					// Compares against the system-wide foreground window, as
					// GetForegroundWindow reports it.
					if (WinFuncs.GetForegroundWindow().Equals(wi.HWND))
					{
						flag |= (int)WinFuncs.WindowItem.GetWinFuncsLic.L_ACTIVE;
					}
					// IsIconic reports a minimized window, and IsZoomed a maximized one.
					if (WinFuncs.WindowItem.IsIconic(wi.HWND))
					{
						flag |= (int)WinFuncs.WindowItem.GetWinFuncsLic.L_MINIMIZED;
					}
					if (WinFuncs.WindowItem.IsZoomed(wi.HWND))
					{
						flag |= (int)WinFuncs.WindowItem.GetWinFuncsLic.L_MAXIMIZED;
					}
					RS.sv.set(flag);
				}
				else
				{
					RS.sv.set(0);
				}
			}
        }
    }
}
