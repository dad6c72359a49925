/*
 * Script function that reports whether a directory exists at the path given as its single
 * argument, returning 1 if so and 0 otherwise. An exception raised while checking counts as not
 * existing, so a call with one argument ends with 0 or 1.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
namespace Sputnik
{
    public sealed class cfDirExists : COREFunction
    {
        public cfDirExists() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "direxists";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            string strPath = Params[0].getSV(paramStack).getString();
            try
            {
                // Directory.Exists returns false, rather than throwing, for empty, invalid or
                // inaccessible paths, and also for a path that names a file.
                if (Directory.Exists(strPath))
                {
                    RS.sv.setLong(1);
                }
                else
                {
                    RS.sv.setLong(0);
                }
            }
            catch (Exception)
            {
                RS.sv.setLong(0);
            }
        }
    }
}
