/*
 * Counts occurrences of the second text inside a slice of the first, which is set by an optional
 * start index and length. Matches can overlap because the scan moves one character at a time. By
 * default both sides are lowered with HelperString.toLower, and a fifth argument above zero makes
 * the match exact.
 */
using System.Collections.Generic;

namespace Sputnik
{
  public sealed class cfSubstrCount : COREFunction
  {
    public cfSubstrCount() { }
    public override string Name
    {
      get { return "SubstrCount"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {

      if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && Params.Count != 5)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      string textToParse = Helper.HelperString.valueString(Params[0].value(paramStack));
      int textToParseLength = textToParse.Length;
      string textToFind = Helper.HelperString.valueString(Params[1].value(paramStack));
      int textToFindLength = textToFind.Length;
      int startIndex = Params.Count > 2 ?
        Helper.HelperInt.IntParse(Params[2].value(paramStack)) : 0;
      // Length defaults to the rest of the text, so "abcabc" with start 2 gives length 4 and the
      // slice "cabc".
      int length = Params.Count > 3 ?
        Helper.HelperInt.IntParse(Params[3].value(paramStack)) : textToParseLength - startIndex;
      int counter = 0;
      int caseSensitive = Params.Count > 4 ? Helper.HelperInt.IntParse(Params[4].value(paramStack)) : 0;

      // If the slice falls outside the text, counting is skipped and 0 is returned instead of
      // throwing.
      if (startIndex + length <= textToParseLength &&
          startIndex >= 0 && length >= 0)
      {
        string subText = textToParse.Substring(startIndex, length);

        if (subText.Length == textToFindLength)
        {
          if (caseSensitive > 0)
          {
            if (subText == textToFind)
              counter++;
          }
          else
          {
            if (HelperString.toLower(subText) == HelperString.toLower(textToFind))
              counter++;
          }
        }
        else
        {
          // When the search text is longer than the slice, loopCount is negative and the loop
          // never runs. For example, searching "aaa" for "aa" checks i=0 and i=1 and gives 2.
          int loopCount = subText.Length - textToFindLength;

          for (int i = 0; i <= loopCount; i++)
          {
            string m = subText.Substring(i, textToFindLength);

            if (caseSensitive > 0)
            {
              if (m == textToFind)
                counter++;
            }
            else
            {
              if (HelperString.toLower(m) == HelperString.toLower(textToFind))
                counter++;
            }
          }
        }
      }

      RS.sv.value = counter;
    }
  }
}
