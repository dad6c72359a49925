/*
 * Returns, as a script array, the class names found by enumerating the child windows of the first
 * window that matches a title and optional text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfWinGetClassList: COREFunction
   {
        public override string Name { get { return "WinGetClassList"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // One or two arguments are accepted; the text is an empty string when omitted.
            if (Params.Count() != 1 && Params.Count() != 2)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "WinGetClassList()"));
                return;
            }

            SputnikValue title = Params[0].GetRValue(paramStack);

            String titleStr = title.isVarString() ? AUX.mySprintf("{0}", title.GetVarString(), "") : title.ConvertToString();
            String text = Params.Count() > 1 ? Params[1].GetRValue(paramStack).ConvertToString() : "";

            List<WinFuncs.WindowItem> winlist = WinFuncs.GetWindow(titleStr, text);

            // The array and its empty placeholder at element 0 are created before the lookup. When
            // no window matches, the result is an array holding only the placeholder rather than
            // 0.
            RS.sv.MakeEmptyArray();
            SVList l = RS.sv.GetList();
            l.Push(new SputnikValue());

            if (winlist.Count > 0)
            {
                List<String> classnamelist = new List<String>();
                WinFuncs.SearchData sd = new WinFuncs.SearchData();
                sd.szTitle = "";
                sd.szText = "";
                sd.bFindAll = true;

                // Only the first match is enumerated, with bFindAll set, and each name in
                // classnamelist is added after the placeholder.
                WinFuncs.EnumChildWindows(winlist[0].HWND, ref sd, ref classnamelist);

                foreach (String i in classnamelist)
                    l.Add(new SputnikValue(i));

            }
        }
    }
}
