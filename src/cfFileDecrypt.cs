/*
 * Script function that hands an existing file path to COREUtils.Decrypt_File. It returns 1 when
 * that call completes, and 0 when the file is missing or the call throws. The existence check
 * comes first, so a missing path never reaches the helper.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
namespace Sputnik
{
    public sealed class cfFileDecrypt : COREFunction
    {
        public cfFileDecrypt() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "filedecrypt";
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
            // Both an absent file and an exception from the helper fall through to the shared 0
            // result below, since the catch is empty.
            if (File.Exists(strPath))
            {
                try
                {
                    COREUtils.Decrypt_File(strPath);
                    RS.sv.setLong(1);
                    return;
                }
                catch (Exception)
                {
                }
            }
            RS.sv.setLong(0);
            return;
        }
    }
}
