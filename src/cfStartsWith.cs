/*
 * Checks whether the first argument's text begins with the second's and returns 1 or 0; an
 * optional third argument switches to a case-insensitive comparison.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
  // Returns true if the text begins with another text, otherwise false.
  public sealed class cfStartsWith : COREFunction
  {
    public cfStartsWith() { }
    public override string Name
    {
      get { return @"StartsWith"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {

      // Two or three arguments are accepted; any other count sets the error and leaves RS unset.
      if (Params.Count != 2 && Params.Count != 3)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      if (Params.Count == 2)
      {
        string textToParse = Helper.HelperString.valueString(Params[0].value(paramStack));
        string textToFind = Helper.HelperString.valueString(Params[1].value(paramStack));

        // This is a culture-aware comparison under the current culture, and an empty search text
        // always matches, giving 1.
        if (textToParse.StartsWith(textToFind, StringComparison.CurrentCulture))
        {
          RS.sv.value = 1;
          return;
        } else
        {
          RS.sv.value = 0;
          return;
        }
      }
      else if (Params.Count == 3)
      {
        // Any value above zero selects CurrentCultureIgnoreCase, so StartsWith("Hello", "he", 1)
        // gives 1; zero or below uses the same case-sensitive comparison as the two-argument form.
        int caseSensitive = Helper.HelperInt.IntParse(Params[2].value(paramStack));

        if (caseSensitive > 0)
        {
          string textToParse = Helper.HelperString.valueString(Params[0].value(paramStack));
          string textToFind = Helper.HelperString.valueString(Params[1].value(paramStack));

          if (textToParse.StartsWith(textToFind, StringComparison.CurrentCultureIgnoreCase))
          {
            RS.sv.value = 1;
            return;
          }
          else
          {
            RS.sv.value = 0;
            return;
          }
        }
        else
        {
          string textToParse = Helper.HelperString.valueString(Params[0].value(paramStack));
          string textToFind = Helper.HelperString.valueString(Params[1].value(paramStack));

          if (textToParse.StartsWith(textToFind, StringComparison.CurrentCulture))
          {
            RS.sv.value = 1;
            return;
          }
          else
          {
            RS.sv.value = 0;
            return;
          }
        }
      }
      
    }
  }
}
