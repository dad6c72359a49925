/*
 * Returns the main GUI handle held by Program as a 64-bit integer, for the script function HWND,
 * which takes no arguments.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfHWND : COREFunction
    {
        public override string Name
        {
            get
            {
                return "HWND";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any argument at all is rejected with a wrong-count error, and no result is set.
            if (Params.Count != 0)
            {
                mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "processName expected.").ToString());
                return;
            }

            try
            {
                RS.sv.i(Program.mainGUIHandle.ToInt64());
            }
            catch
            {
                // If reading or converting the handle throws, the result is 0.
                RS.sv.i(0L);
            }
        }
    }
}
