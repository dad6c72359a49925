/*
 * Script function ControlShow finds a control by window title and control name and shows it
 * without activating it. It returns 1 when a control was found and 0 otherwise.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfControlShow : COREFunction
    {
        public override string Name
        {
            get { return "ControlShow"; }
        }

        public cfControlShow()
        {
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Exactly three arguments are required, so the Params.Count > 1 check below always
            // holds.
            if (Params.Count != 3)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " takes 3 parameters: CONTROL window_title [, opt control_name], style");
                return;
            }

            SputnikValue sv1 = Params[0].GetSV(paramStack);
            SputnikValue sv3 = Params[2].GetSV(paramStack);

            // Text-typed arguments are wrapped as text="..." before matching, and other values
            // pass through in their string form.
            string sWinTitle = WinFuncs.IsText(sv1) ? "text=\"" + sv1.ToString() + "\"" : sv1.ToString();
            string sControlName = Params.Count > 1 ? Params[1].GetSV(paramStack).ToString() : "";
            string sWindowShowStyle = WinFuncs.IsText(sv3) ? "text=\"" + sv3.ToString() + "\"" : sv3.ToString();

            List<WinFuncs.WindowItem> controls = WinFuncs.ControlShow(sWinTitle, sControlName, sWindowShowStyle);

            // Only the first matching control is shown. The returned value depends only on whether
            // any control matched.
            if (controls.Count > 0)
            {
                WinFuncs.WindowItem hCtrl = controls[0];
                bool bDid = WinFuncs.ControlShow(hCtrl.HWND,
                                      WinFuncs.WindowShowStyle.ShowNoActivate);

                RS.sv.value = 1;
            }
            else
            {
                RS.sv.value = 0;
            }
        }
    }
}
