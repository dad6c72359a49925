/*
 * Implements the script function getpathroot. It returns the root part of a path string through
 * System.IO.Path.GetPathRoot, or an empty string when that call throws.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfGetPathRoot : COREFunction
    {
        public cfGetPathRoot()
            : base()
        {
        }

        public override string Name { get { return "getpathroot"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //string getpathroot(string)
            if (Params.Count != 1)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one"));
                return;
            }
            // The result is set to empty first, so it stays empty if GetPathRoot throws in the try
            // block below.
            RS.sv.Assign("");

            string inputVal = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue;

            try
            {
                // On Windows, "C:\dir\file.txt" gives "C:\" and a relative path such as "dir\file"
                // gives an empty root.
                RS.sv.Assign(System.IO.Path.GetPathRoot(inputVal));
            }
            catch { }
        }

    }
}
