/*
 * Script function that copies a file from the first argument's path to the second's through
 * COREUtils.FileCopy. It returns 1 on success and 0 if that call throws. An optional third
 * argument above zero is passed on as a true bDecrypt flag; an omitted, zero or negative third
 * argument passes false.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
namespace Sputnik
{
    public sealed class cfFileCopy : COREFunction
    {
        public cfFileCopy() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "filecopy";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            string strFrom = Params[0].getSV(paramStack).getString();
            string strTo = Params[1].getSV(paramStack).getString();
            bool bDecrypt = false;
            // Only values greater than zero enable the flag, so 1 gives true while 0 or -1 keeps
            // false.
            if (Params.Count > 2)
            {
                if (Params[2].getSV(paramStack).getLong() > 0)
                {
                    bDecrypt = true;
                }
            }
            // Every exception from the copy collapses into the 0 result, and the exception details
            // are not reported to the script.
            try
            {
                COREUtils.FileCopy(strFrom, strTo, bDecrypt);
                RS.sv.setLong(1);
            }
            catch (Exception)
            {
                RS.sv.setLong(0);
            }
        }
    }
}
