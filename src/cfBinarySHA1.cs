/*
 * Implements the script function sha1, which returns the SHA-1 digest of a binary object as
 * lowercase hex text. A wrong argument count reports an error and leaves the result untouched, and
 * any argument that is not a binary object yields an empty string.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Sputnik
{
    public sealed class cfBinarySHA1 : COREFunction
    {
        public cfBinarySHA1()
        {
            // nothing
        }

        public override string Name
        {
            get { return "sha1"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 1 parameters.");
                return;
            }

            SputnikValue p1 = paramStack.Pop(Params[0]);
            if (p1.Type == SVType.OBJECT)
            {
                if (p1.Object().Type == SVObjType.BINARY)
                {
                    SHA1Managed cSHA = new SHA1Managed();
                    try
                    {
                        byte[] tmp = cSHA.ComputeHash((byte[])p1.Object());
                        StringBuilder cpuUsageText = new StringBuilder(tmp.Length);

                        foreach (byte wd in tmp)
                            cpuUsageText.AppendFormat("{0:x2}", wd);
                        RS.sv.Set(cpuUsageText.ToString());
                        cpuUsageText.Length = 0;
                        cpuUsageText.Capacity = 0;
                        cpuUsageText = null;
                    }
                    finally
                    {
                        // The hash object is cleared even when hashing throws.
                        if (cSHA != null)
                            cSHA.Clear();
                    }

                    return;
                }
            }
            RS.sv.Set("");
        }
    }
}
