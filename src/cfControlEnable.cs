/*
 * Looks up windows by three text arguments and, if any match, passes the first one's handle to
 * WinFuncs.obtainFocus and returns 1; with no match it returns 0.
 */
using System.Collections.Generic;

namespace Sputnik
{
  public sealed class cfControlEnable : COREFunction
  {
    public cfControlEnable() { }
    public override string Name
    {
      get { return @"ControlEnable"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {

      // Any count other than three sets the wrong-count error on mystack and returns without
      // setting RS.
      if (Params.Count != 3)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      SputnikValue P1 = Params[0].value(paramStack);
      SputnikValue P3 = Params[2].value(paramStack);

      // When isEmpty reports P1, its text is wrapped as .*text.*; otherwise it is used unchanged,
      // and P3 is treated the same way.
      string text1 = Helper.HelperString.isEmpty(P1)
        ? @".*" + Helper.HelperString.valueString(P1) + @".*"
        : Helper.HelperString.valueString(P1);
      string text2 = Params.Count > 1
        ? Helper.HelperString.valueString(Params[1].value(paramStack))
        : "";
      string text3 = Helper.HelperString.isEmpty(P3)
        ? @".*" + Helper.HelperString.valueString(P3) + @".*"
        : Helper.HelperString.valueString(P3);

      List<WinFuncs.WindowItem> MyWindowItems = WinFuncs.
        TryGetWindows(
            text1,
            text2,
            text3);

      if (MyWindowItems.Count > 0)
      {
        WinFuncs.WindowItem W = MyWindowItems[0];

        WinFuncs.obtainFocus(W.HWND, true);

        // Success ONLY
        RS.sv.value = 1;
      } else
        RS.sv.value = 0;

    }
  }
}
