/*
 * Implements RMDir, which deletes a directory and returns 1 on success or 0 on any failure. An
 * optional flag also deletes the directory's contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Sputnik
{
    public sealed class cfRMDir : COREFunction
    {
        public override string Name { get { return "RMDir"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count() != 1) && (Params.Count() != 2))
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 1 or 2 Parameters: DirectoryName, [Recursion]");
                return;
            }

            string foldernamestr = U.getStr(U.asObjRef(Params[0], paramStack));
            // Recursion is on only for an integer above zero, so 1 deletes the contents, while 0
            // or -1 deletes only an empty directory.
            bool Recursion = Params.Count() > 1 ? U.getInt(U.asObjRef(Params[1], paramStack)) > 0 : false;
            try
            {
                Directory.Delete(foldernamestr, Recursion);
                U.setInt(RS.sv, 1);
            }
            catch
            {
                // Exceptions such as a missing or non-empty directory are reported as 0 rather
                // than as a script error.
                U.setInt(RS.sv, 0);
            }
        }
    }
}
