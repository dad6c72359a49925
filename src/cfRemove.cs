/*
 * Implements the script function remove. It deletes an index or an index range from an array value
 * and returns the count that the list's Delete method reports. It returns 0 when the start index
 * is negative or the first argument is not an array.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfRemove : COREFunction
    {
        public cfRemove()
            : base()
        {
        }

        public override string Name { get { return "remove"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //$removed = remove($list, 3); 
            //$removed = remove($list, 3, 10);
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "two or three"));
                return;
            }

            SputnikValue sv = SputnikValue.DEREF_SV(Params[0], paramStack);
            Int32 start = (Int32)SputnikValue.DEREF_SV(Params[1], paramStack).numberValue;
            // In the two-argument form, end defaults to start, so only the single index is
            // targeted.
            Int32 end = 0;
            if (Params.Count >= 3)
                end = (Int32)SputnikValue.DEREF_SV(Params[2], paramStack).numberValue;
            else
                end = start;

            // A negative start is rejected before the type check, so even an array gives 0 here. A
            // negative end is not checked at this point.
            if (start < 0)
            {
                RS.sv.Assign((long)0);
                return;
            }

            // A non-array first argument yields 0 without raising an error, so scripts cannot tell
            // it apart from a removal that found nothing.
            if (sv.type != SVType.ARRAY)
            {
                RS.sv.Assign((long)0);
                return;
            }

            SVList sl = sv.GetSVList();
            Int32 ctRemoved = 0;

            // Passing an explicit end equal to start takes the single-item path too, e.g.
            // remove($l, 3, 3) counts 1 when item 3 exists.
            if (end == start)
            {
                // Both branches pass start and end values that are equal here or as given, and the
                // deletion itself is left to SVList.Delete.
                ctRemoved += sl.Delete(start, start);
            }
            else
            {
                ctRemoved += sl.Delete(start, end);
            }
            // The script receives whatever count Delete returned.
            RS.sv.Assign(ctRemoved);
        }

    }
}
