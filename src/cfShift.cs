/*
 * Implements the script function shift. For an array argument, it returns the value that the
 * list's GetKey gives for 0. It returns 0 for anything else.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfShift : COREFunction
    {
        public cfShift()
            : base()
        {
        }

        public override string Name { get { return "shift"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //shift(array)
            if (Params.Count != 1)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one"));
                return;
            }


            

            SputnikValue sv = SputnikValue.DEREF_SV(Params[0], paramStack);

            // A non-array argument skips straight to the final 0 result without an error.
            if (sv.type == SVType.ARRAY)
            {
                SVList sl = sv.GetSVList();
                SputnikValue peek = null;
                peek = sl.GetKey(0);
                // When GetKey returns null, the code falls through to return 0. That result cannot
                // be told apart from a stored value of 0.
                if (peek != null)
                {
                    // The found value is assigned to the result, and the list is not changed by
                    // this code.
                    RS.sv.Assign(peek);
                    return;
                }

            }


            RS.sv.Assign((long)0);
        }

    }
}
