/*
 * Script function winexists(title [, class]) looks up windows through WinFuncs.findWindow and
 * returns 1 if at least one matches, else 0.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfWinExists : Sputnik.COREFunction
    {
        #region Windows functions  
        public override string Name
        {
            get
            {
                return "winexists";
            }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "winexists"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);

            // An object argument is matched by its value wrapped in parentheses, so a value 1234
            // becomes the title "(1234)"; any other value is used in its string form.
            String windowTitle = core.isObject(sv) == true ? "(" + sv.myObject.value.ToString() + ")" : sv.sv_string;

            // Without a class argument, an empty string is passed as the class.
            String windowClass = Params.Count > 1 ? paramStack.executeSV(Params[1]).sv_string : "";

            List<WinFuncs.WindowItem> wins = Sputnik.WinFuncs.findWindow(windowTitle, windowClass);
            if (wins.Count > 0)
            {
                RS.sv.setData((long)1);
                return;
            }

            RS.sv.setData((long)0);
            return;

        }
        #endregion
    }
}
