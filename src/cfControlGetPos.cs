/*
 * Looks up a control inside a window and returns its position and size as a script array. The
 * title, text and control arguments go to WinFuncs.GetWindow, and only the first match is
 * measured. GetWindowRect gives its screen rectangle, and the top-left corner is converted to the
 * parent's client coordinates. When nothing matches or the rectangle can't be read, the result is
 * the integer 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfControlGetPos : COREFunction
   {
        public override string Name { get { return "ControlGetPos"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Exactly three arguments are needed: title, text and control. Any other count
            // registers an error and leaves the result unset.
            if (Params.Count() != 3)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "ControlGetPos()"));
                return;
            }
            SputnikValue title = Params[0].GetRValue(paramStack);
            SputnikValue control = Params[2].GetRValue(paramStack);

            String titleStr = title.isVarString() ? AUX.mySprintf("{0}", title.GetVarString(), "") : title.ConvertToString();
            String valueText = Params.Count() > 1 ? Params[1].GetRValue(paramStack).ConvertToString() : "";
            String controlText = control.isVarString() ? AUX.mySprintf("{0}", control.GetVarString(), "") : control.ConvertToString();

            List<WinFuncs.WindowItem> winlist = WinFuncs.GetWindow(titleStr, valueText, controlText);
            if (winlist.Count > 0)
            {
                WinFuncs.WindowItem wi = winlist[0];
                WinFuncs.RECT r = new WinFuncs.RECT();
                WinFuncs.POINT p = new WinFuncs.POINT();

                if (WinFuncs.GetWindowRect(wi.HWND, out r))
                {
                    RS.sv.MakeEmptyArray();
                    SVList l = RS.sv.GetList();
                    // Element 0 is an empty placeholder, so X, Y, width and height land at
                    // elements 1 to 4.
                    l.Push(new SputnikValue());
                    p.X = r.Left;
                    p.Y = r.Top;
                    bool ret = WinFuncs.ScreenToClient(wi.parentHWND, ref p);
                    l.Add(new SputnikValue(p.X));
                    l.Add(new SputnikValue(p.Y));
                    // Width and height come from the screen rectangle: Left 100, Right 300, Top
                    // 50, Bottom 80 gives 200 by 30.
                    l.Add(new SputnikValue(r.Right - r.Left));
                    l.Add(new SputnikValue(r.Bottom - r.Top));

                }
                else
                    RS.sv.SetInt(0);
            }
            else
                RS.sv.SetInt(0);

        }
    }
}
