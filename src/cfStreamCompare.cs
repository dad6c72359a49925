/*
 * Implements streamcompare, also reachable as imgcomp or imagecompare, which returns 1 when two
 * stream objects hold identical bytes and 0 otherwise. Both arguments are popped before either is
 * checked. Every path that is not a full match ends with 0, including wrong argument types and
 * exceptions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfStreamCompare : COREFunction
    {
        public cfStreamCompare()
        {
            // nothing
        }

        public override string Name
        {
            // The three aliases share one registry key, and COREFunctionList.Find splits that key
            // on '|' to match any of them.
            get { return "streamcompare|imgcomp|imagecompare"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 2)
            {
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 2 parameters.");
                return;
            }

            SputnikValue p1 = paramStack.Pop(Params[0]);
            SputnikValue p2 = paramStack.Pop(Params[1]);
            if (p1.Type == SVType.OBJECT)
            {
                if (p1.Object().Type == SVObjType.STREAM && p2.Type == SVType.OBJECT)
                {
                    if (p2.Object().Type == SVObjType.STREAM)
                    {
                        try
                        {
                            MemoryStream s1 = p1.Object().stream();
                            MemoryStream s2 = p2.Object().stream();
                            if (s1.Length == s2.Length)
                            {
                                // Two empty streams count as different and return 0.
                                if (s1.Length > 0 && s2.Length > 0)
                                {
                                    // ToArray copies the whole buffer whatever the current
                                    // position is, so earlier reads do not affect the comparison.
                                    byte[] b1 = s1.ToArray();
                                    byte[] b2 = s2.ToArray();
                                    Int32 ii = 0;
                                    while (ii < s1.Length)
                                    {
                                        // The first differing byte ends the loop: for [1,2,3]
                                        // against [1,2,4], index 2 differs and the result is 0.
                                        if (b1[ii] != b2[ii])
                                        {
                                            RS.sv.Set(0);
                                            return;
                                        }
                                        ii++;
                                    }
                                    RS.sv.Set(1);
                                    return;
                                }
                            }
                        }
                        catch { RS.sv.Set(0); }
                    }
                }
            }
            RS.sv.Set(0);
        }
    }
}
