using System;
using System.Collections.Generic;

namespace Sputnik
{
  public sealed class cfSPrintf : COREFunction
  {
    public cfSPrintf() { }
    public override string Name
    {
      get { return @"SPrintf"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {

      // HOW TO USE:
      // 
      // Call this function with relevant input parameters
      // example:
      // vblah  = SPrintf("%s vs %s | %s vs %s | %s", o1X_s, o1Y_s, o2X_s, o2Y_s, Label);
      // 

      // We need a source text first
      if (Params.Count < 2)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      // Text
      string srcText = Helper.HelperString.valueString(Params[0].value(paramStack));
      // Array of objects
      List<object> array = HelperString.getPrintfArray(srcText, Params, paramStack);

      try
      {
        // sv.value expects a string as return value
        RS.sv.value = HelperString.printf(srcText, array.ToArray());
      }
      catch
      {
        RS.sv.value = "";
      }
      finally
      {
        // Runs on both success and failure so the object array is always released.
        HelperString.printfDelObjArray(array);
      }
    }
  }
}
