/*
 * Script function Match returns 1 when every character of the first string also occurs somewhere
 * in the second, and 0 as soon as one does not. With two arguments the comparison is
 * case-sensitive. With three it ignores case, and the value of the third argument is never read.
 */
using System;
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfMatch : COREFunction
    {
        public override string Name
        {
            get { return "Match"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3200));
                return;
            }

            if (Params.Count == 2)
            {
                string s1 = core.toStr(core.up(Params[0], paramStack));
                string s2 = core.toStr(core.up(Params[1], paramStack));

                // Each character of s1 is looked up in all of s2, so Match("abc", "cba") is 1 and
                // Match("abd", "cba") is 0; an empty s1 skips the loop and gives 1.
                bool found = false;
                foreach (char c1 in s1)
                {
                    found = false;
                    foreach (char c2 in s2)
                    {
                        if (c1 == c2)
                            found = true;
                    }
                    if (!found)
                    {
                        RS.sv.setInt(0);
                        return;
                    }
                }
                RS.sv.setInt(1);
                return;
            }

            if (Params.Count == 3)
            {
                string str = core.toStr(core.up(Params[0], paramStack));
                string lis = core.toStr(core.up(Params[1], paramStack));
                bool found = false;
                char c1, c2;
                foreach (char c in str)
                {
                    // Both sides go through Char.ToUpper, so with three arguments "Ab" checked
                    // against "BA" yields 1.
                    c1 = Char.ToUpper(c);
                    found = false;
                    foreach (char c3 in lis)
                    {
                        c2 = Char.ToUpper(c3);
                        if (c1 == c2)
                            found = true;
                    }
                    if (!found)
                    {
                        RS.sv.setInt(0);
                        return;
                    }
                }
                RS.sv.setInt(1);
                return;
            }
        }
    }
}
