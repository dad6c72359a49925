/*
 * Ends the whole host process through Environment.Exit. It uses exit code 0 when called without
 * arguments and the argument's value otherwise; two or more arguments set a parameter-count error
 * instead.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfExit : COREFunction
    {
        public override string Name
        {
            get { return "exit"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count != 0)
                && (Params.Count != 1))
            {
                set_error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, myFunctionName + " " + MagicStrings.PRINT_ERR_ARGS);
                return;
            }
            int iExitCode = 0;
            if (Params.Count == 1)
            {
                // The argument is cast straight to int, so exit(3) ends the process with code 3.
                iExitCode = (int)(Params[0].Get(ref paramStack));                
            }
            Environment.Exit(iExitCode);
        }
    }
}
