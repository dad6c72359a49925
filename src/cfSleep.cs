/*
 * Implements "sleep", which blocks the calling interpreter thread for the given number of
 * milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfSleep : COREFunction
    {
        public cfSleep() { }
        public override String Name { get { return "sleep"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            Int32 time = Params[0].Call(paramStack).GetInt();
            // Zero or negative values return at once, which also keeps -1 from meaning an infinite
            // wait. RS is never set on any path.
            if (time > 0)
            {
                System.Threading.Thread.Sleep(time);
            }
        }

    }
}
