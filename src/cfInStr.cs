/*
 * Implements the script function instr. It returns the 1-based position of a chosen occurrence of
 * a substring, or 0 when that occurrence does not exist. The matching is case-insensitive unless
 * the third argument is nonzero. The private helper IndexOf finds the occurrence and signals "not
 * found" by returning the string's length, which Call turns into 0.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfInStr : COREFunction
    {
        public cfInStr()
            : base()
        {
        }

        public override string Name { get { return "instr"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // position = instr(string, substring, [CompareCase], [Occurrence])

            if (Params.Count < 2 || Params.Count > 5)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "two-five"));
                return;
            }

            Int32 start = 0;
            bool wantCase = false;
            Int32 occurrence = 1;
            string str0 = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;

            if (Params.Count >= 4)
            {
                // An occurrence of 0 is answered with -1 at once, before any search runs. This is
                // the only way the function returns -1.
                if ((Int32)SputnikValue.DEREF_SV(Params[3], paramStack).numberValue == 0)
                {
                    RS.sv.Assign((long)-1);
                    return;
                }
                else
                {
                    // A negative occurrence gets past this point, but IndexOf then reports "not
                    // found", so the final result is 0.
                    occurrence = (Int32)SputnikValue.DEREF_SV(Params[3], paramStack).numberValue;
                }
            }

            if (Params.Count >= 3)
            {
                // Any nonzero third argument selects a case-sensitive search. Without it the
                // default stays case-insensitive.
                wantCase = ((Int32)SputnikValue.DEREF_SV(Params[2], paramStack).numberValue != 0);
            }

            if (Params.Count >= 2)
            {
                start = IndexOf(str0, SputnikValue.DEREF_SV(Params[1], paramStack).stringValue, wantCase, occurrence);
            }

            

            // The helper's "not found" value is the string length, and here it becomes 0.
            if (start == str0.Length)
                RS.sv.Assign((long)(0));
            else
            {
                // The index is converted to 1-based: instr("abcabc", "c", 0, 2) finds index 5 and
                // returns 6.
                RS.sv.Assign((long)(start + 1));
            }
        }

        /// <summary>
        /// The index of the given occurrence of sub in str, or str's length when there is none.
        /// </summary>
        private static Int32 IndexOf(string str, string sub, bool wantCase, Int32 occurrence)
        {
            // Both choices use the current culture, so results can depend on the machine's culture
            // settings.
            StringComparison cmp = wantCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            Int32 at = -1;
            for (Int32 n = 0; n < occurrence && at < str.Length; n++)
            {
                // Each search restarts one character after the previous match, so overlapping
                // matches count: searching "aaa" for "aa" finds occurrence 1 at 0 and occurrence 2
                // at 1.
                at = str.IndexOf(sub, at + 1, cmp);
                if (at < 0)
                    break;
            }
            // The check on occurrence below 1 catches negative values, whose loop never runs and
            // leaves at at -1.
            return (at < 0 || occurrence < 1) ? str.Length : at;
        }
    }
}
