/*
 * Implements the script function that starts a program. It resolves the path against an optional
 * start folder, builds a SputnikProcess from the call's parameters and returns the object that
 * create gives back. It returns 0 when the path cannot be resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Sputnik
{
    public sealed class cfRun : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Five parameters are accepted: the fifth is read into Wdw below.
            if (Params.Count != 1 && Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && Params.Count != 5)
            {
                mystack.throw2(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "(process.path[, param[, startpath][, debuglevel]])' Illegal number of output parameters!  This function requires 1 - 4 parameters");
                return;
            }

            String Path = Params[0].Compute(paramStack).toStr();
            String Param = Params.Count > 1 ? Params[1].Compute(paramStack).toStr() : "";
            String StartPath = Params.Count > 2 ? Params[2].Compute(paramStack).toStr() : "";
            // Dbg falls back to -1 and Wdw to 0 when those parameters are absent.
            int Dbg = Params.Count > 3 ? Params[3].Compute(paramStack).toInt() : -1;
            int Wdw = Params.Count > 4 ? Params[4].Compute(paramStack).toInt() : 0;

            Path = sdbfile.GetValidPath(Path, StartPath);
            // An empty result from GetValidPath means no usable path, so no process object is
            // created and the script receives 0.
            if (Path == "")
            {
                RS.sv.setInt(0);
                return;
            }

            SputnikProcess SP = new SputnikProcess(false, Path, StartPath, Param, Dbg, Wdw, false, 0);
            RS.sv.setObject(SP.create(mystack));
        }

        public override string Name
        {
            get
            {
                return "process";
            }
        }
    }
}
