/*
 * Implements the script function "contains", which returns 1 or 0 in RS.sv.LongVal depending on
 * whether the second argument's string occurs inside the first. With two arguments the test is
 * ordinal and case-sensitive. A third argument greater than zero switches to a current-culture,
 * case-insensitive search.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace Sputnik
{
    public sealed class cfContains : COREFunction
    {
        public cfContains() { }
        public override String Name { get { return "contains"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any other argument count sets FUNCTION_WRONG_PARAM_COUNT on mystack and returns with
            // RS left untouched.
            if ((Params.Count != 2) &&
                (Params.Count != 3))
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            if (Params.Count == 2)
            {
                String sz = Params[0].Call(paramStack).GetString();
                String szS = Params[1].Call(paramStack).GetString();

                // String.Contains treats an empty search string as found, so contains(x, "")
                // yields 1.
                if (sz.Contains(szS))
                {
                    RS.sv.LongVal = 1;
                    return;
                }
                else 
                {
                    RS.sv.LongVal = 0;
                    return;
                }
            }

            if (Params.Count == 3)
            {
                String sz = Params[0].Call(paramStack).GetString();
                String szS = Params[1].Call(paramStack).GetString();
                Int32 i = Params[2].Call(paramStack).GetInt();

                // Example: contains("Hello", "ELL", 1) finds a match at index 1 and yields 1, but
                // the same call with 0 or a negative flag takes the case-sensitive branch and
                // yields 0.
                if (i > 0)
                {
                    if (sz.IndexOf(szS, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        RS.sv.LongVal = 1;
                        return;
                    }
                    else
                    {
                        RS.sv.LongVal = 0;
                        return;
                    }
                }
                else
                {
                    if (sz.Contains(szS))
                    {
                        RS.sv.LongVal = 1;
                        return;
                    }
                    else
                    {
                        RS.sv.LongVal = 0;
                        return;
                    }
                }
            }
        }
    }
}
