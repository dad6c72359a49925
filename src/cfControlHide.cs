/*
 * Script function ControlHide. It takes a window title, window text and control argument, finds
 * matching windows through GetWindows, hides the first match and returns 1. It returns 0 when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using static Sputnik.WinFuncs;

namespace Sputnik
{
    #pragma warning disable 1591
	public sealed class cfControlHide : COREFunction
    {
        public cfControlHide()
		{
		}

        public override string Name { get { return "ControlHide"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
			// Exactly three arguments are needed; otherwise an error is raised on mystack and
			// nothing is set in RS.
			if (Params.Count != 3)
			{
				mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
					this.Name + ": Wrong number of paramaters to the ControlHide() function");
				return;
			}

            SputnikValue Title = Params[0].GetSV(paramStack);
            SputnikValue Text = Params[2].GetSV(paramStack);

            // Purely numeric title and control arguments go through ToLong before being turned
            // into text.
            string oTitle = Title.IsNumericONLY() ? Title.ToLong().ToString() : Title.String();
            string oText = (Params.Count > 1) ? Params[1].GetSV(paramStack).String() : "";
            string oControl = Text.IsNumericONLY() ? Text.ToLong().ToString() : Text.String();

            List<WindowItem> WList = GetWindows(oTitle, oText, oControl);

            if (WList.Count > 0)
            {
                WindowTools.SetWindowPos(WList[0].HWND, WindowShowStyle.Hide);
				RS.sv.set(1L);
			}
			else
			{
				RS.sv.set(0L);
			}
		}
	}
    #pragma warning restore 1591
}
