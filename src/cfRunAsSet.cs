/*
 * Implements the script function runasset, which records run-as credentials in static fields
 * shared by every caller. Called with no arguments, it switches run-as off. Called with one to
 * four arguments, it switches run-as on and overwrites the user, then the domain, then the
 * password, each only if that argument is present. Every accepted call returns 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace Sputnik
{
    public sealed class cfRunAsSet : COREFunction
    {

        public cfRunAsSet()
        {
        }

        /// <summary>
        /// These static fields keep their values between calls. Any argument a call leaves out
        /// keeps the value from an earlier call.
        /// </summary>
        public static bool useRunAs = false;
        public static String szUser = "";
        public static String szDomain = "";
        public static SecureString szPassword = new SecureString();
        public static int nOptions = 1;


        public override string Name
        {
            get 
            {
                return "runasset";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            // The lock is taken on cfDLLCall.myLock, so updates here never interleave with other
            // code that locks the same object.
            lock (cfDLLCall.myLock)
            {

                // Up to four arguments pass this check. Five or more set the error and return
                // before any state changes.
                switch (Params.Count())
                {
                    case(0):
                    case(1):
                    case(2):
                    case(3):
                    case(4):
                        break;
                    default:
                        mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "expects 0-3 arguments.");
                        return;

                }
                RS.sv.set(1);

                if (Params.Count() == 0)
                {
                    // Turning run-as off leaves the stored user, domain and password as they were.
                    useRunAs = false;
                    return;
                }

                useRunAs = true;

                if (Params.Count() > 0)
                {
                    szUser = Params[0].value(paramStack).toString();
                }

                if (Params.Count() > 1)
                {
                    szDomain = Params[1].value(paramStack).toString();
                }
                if (Params.Count() > 2)
                {
                    String sz = Params[2].value(paramStack).toString();
                    // The password is cleared first, so a shorter new password leaves no
                    // characters from the old one.
                    szPassword.Clear();
                    for (int i = 0; i < sz.Length; i++)
                    {
                        char c = sz[i];
                        szPassword.AppendChar(c);
                    }
                }
                if (Params.Count() > 3)
                {
                    int t = Params[3].value(paramStack).toInt();
                }
            }
        }

    }
}
