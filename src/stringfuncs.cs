/*
 * Two one-argument math functions for scripts, truncate and floor, each convert the argument to
 * double and return a double. Truncate drops the fractional part toward zero, while floor rounds
 * toward negative infinity. For -2.7, truncate gives -2 and floor gives -3, and for 2.7 both give
 * 2.
 */
using System;
using System.Collections.Generic;

using System.Transactions;
using System.Xml.XPath;


using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfTruncate : COREFunction
    {
        public cfTruncate() { }

        public override string Name { get { return "truncate"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, MyErrors.USAGE(Name, "usage: truncate(number)"));
                return;
            }
            // Starting at 0 is what makes a failed conversion return 0.
            double returnMe = 0;
            try
            {
                // Any exception thrown while reading the argument returns 0.
                returnMe = Math.Truncate((double)Functions.GetParamComputable(Params[0], paramStack));
            }
            catch { }
            // A wrong argument count returns before this line, so in that case RS is never set.
            SputnikLib.SetRetDoubleVal(RS.sv, returnMe);
        }
    }
    public sealed class cfFloor : COREFunction
    {
        public cfFloor() { }

        public override string Name { get { return "floor"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, MyErrors.USAGE(Name, "usage: floor(number)"));
                return;
            }
            // Default result when the argument cannot be read as a number.
            double returnMe = 0;
            try
            {
                // As with truncate, any exception returns 0 rather than an error.
                returnMe = Math.Floor((double)Functions.GetParamComputable(Params[0], paramStack));
            }
            catch { }
            SputnikLib.SetRetDoubleVal(RS.sv, returnMe);
        }
    }
}
