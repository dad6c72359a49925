/*
 * Implements the script function control_disable. It needs exactly three arguments and builds a
 * window title from the first and control text from the third. It looks up matching controls
 * through WinFuncs.ControlGetItems and disables the first match. It returns 1 when a control was
 * disabled, or 0 when nothing matched.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfControlDisable
    : COREFunction
    {
        public override string Name
        {
            get
            {
                return "control_disable";
            }
        }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 3)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " Must be called with 3 parameters");
                return;
            }

            SputnikValue classname = Params[0].calculate(paramStack);
            SputnikValue index = Params[2].calculate(paramStack);
            // A string first argument is wrapped as a class selector, so "Edit" becomes
            // "[CLASS:Edit]"; other values are used as their string cast.
            string title = (classname.IsString() ? "[CLASS:" + classname.str() + "]" : classname.cast_string());
            string controlID = (Params.Count > 1) ? Params[1].calculate(paramStack).cast_string() : "";
            // A string third argument becomes an instance selector, so "2" becomes "[INSTANCE:2]";
            // numbers pass through as their string cast.
            string controlText = (index.IsString() ? "[INSTANCE:" + index.str() + "]" : index.cast_string());

            List<WinFuncs.WindowItem> list = WinFuncs.ControlGetItems(title, controlID, controlText);

            int count = list.Count;

            if (count > 0)
            {
                WinFuncs.WindowItem item = list[0];
                // Only list[0] is disabled, even when several controls match.
                WinFuncs.ControlEnableDoIt(item.HWND, false);
                RS.sv.set(1L);
                return;
            }

            RS.sv.set(0L);
        }
    }
}
