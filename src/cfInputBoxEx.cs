/*
 * Implements InputBoxEx, which shows an input dialog with a title, prompt and default text and
 * returns the dialog result's text as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfInputBoxEx : COREFunction
    {
        public override string Name { get { return "InputBoxEx"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 3)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 3 Parameters: Title, Text, Default Text");
                return;
            }

            string T = U.getStr(U.asObjRef(Params[0], paramStack));
            string txt = U.getStr(U.asObjRef(Params[1], paramStack));
            string defTxt = U.getStr(U.asObjRef(Params[2], paramStack));
            // The argument order differs from the script's: the prompt text goes first, then the
            // title, then the default, and the last parameter is passed as null.
            InputBoxExResult boxRet = DialogBoxEx.InputBoxEx(txt, T, defTxt, null);
            U.setStr(RS.sv, boxRet.Text);
        }
    }
}
