/*
 * Wakes a script thread by removing its entry from the interpreter's shared sleep table, which is
 * keyed by thread id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfThreadResume : COREFunction
   {
        public override string Name { get { return "ThreadResume"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "ThreadResume()"));
                return;
            }

            // The id is converted to text and trimmed, so an argument of " 7 " looks up the key
            // "7".
            String tid = Params[0].GetRValue(paramStack).ConvertToString().Trim();

                // An unknown id returns 0 and also registers THREAD_DOES_NOT_EXIST.
                if (!mystack.myInterp.threadList.ContainsKey(tid))
                {
                    RS.sv.SetInt(0);
                    mystack.RegisterError(STACKErrors.THREAD_DOES_NOT_EXIST, AUX.mySprintf(this.ToString(), "ThreadResume()", tid, " does not exit"));
                    return;
                }

                // The sleep entry is removed while holding ThreadSleepsLOCK, since other threads
                // share it.
                lock (mystack.myInterp.ThreadSleepsLOCK)
                {
                    if (mystack.myInterp.ThreadSleeps.ContainsKey(tid))
                    {
                        mystack.myInterp.ThreadSleeps.Remove(tid);
                    }
                }

                // A known thread returns 1 whether or not it had a sleep entry to remove.
                RS.sv.SetInt(1);
        }
    }
}
