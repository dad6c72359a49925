using System.Collections.Generic;

namespace Sputnik
{
  public sealed class cfReset : COREFunction
  {
    public cfReset() { }
    public override string Name
    {
      get { return @"Reset"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {

      // Params should only include the ARRAY
      if (Params.Count != 1)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      SputnikValue P = Params[0].value(paramStack);

      // Check if it's actually an array
      if (P.type == SVType.ARRAY)
      {
        SVList L = P.GetArray();
        // Moves the pointer back to the first element.
        L.Pointer = 0;
        RS.sv.value = 1;
        return;
      }

      RS.sv.value = 0;
    }
  }
}
