/*
 * Implements the script function threadsleep. It marks a named interpreter thread as sleeping by
 * setting its entry in the interpreter's ThreadSleeps table to true. It returns 1 on success. For
 * an unknown thread name it returns 0 and reports THREAD_DOES_NOT_EXIST.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfThreadSleep : COREFunction
    {
        public cfThreadSleep()
            : base()
        {
        }

        public override string Name { get { return "threadsleep"; } }


        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //threadsleep("sleepingThread");
            if (Params.Count != 1)
            {
                mystack.err_duringFuncCall(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "one"));
                return;
            }

            // The name is lowercased before any lookup, so "Worker" and "worker" refer to the same
            // thread entry.
            string threadName = SputnikValue.DEREF_SV(Params[0], paramStack).stringValue.ToLower();

            if (!mystack.myInterp.threadList.Contains(threadName))
            {
                // The 0 result is assigned before the error is reported, so the result is already
                // set when the error is raised.
                RS.sv.Assign((long)0);
                mystack.err_duringFuncCall(STACKErrors.THREAD_DOES_NOT_EXIST, STATIC_CLASS.SEPARATE_BY_COMMA(this.Name, "Thread ", threadName, " does not exist."));
                return;
            }

            // Doing the check and the insert inside one lock stops another caller from adding the
            // same key between ContainsKey and Add.
            lock (mystack.myInterp.ThreadSleepsLOCK)
            {
                if (mystack.myInterp.ThreadSleeps.ContainsKey(threadName))
                {
                    // Calling this again for a thread that already has an entry just leaves its
                    // flag set to true.
                    mystack.myInterp.ThreadSleeps[threadName] = true;
                }
                else
                {
                    mystack.myInterp.ThreadSleeps.Add(threadName, true);
                }
            }

            // The function returns 1 whether the entry was newly added or already present.
            RS.sv.Assign((long)1);
        }

    }
}
