/*
 * Blocks a script until every process matching a handle has gone, polling every 250 ms through
 * ProcessFuncs.GetProcessesByHandle. It returns 1 once the lookup comes back empty, or 0 when an
 * optional timeout runs out first. The timeout counts polls, not milliseconds, and without it the
 * loop has no exit other than the processes ending.
 */
using System;
using System.Collections.Generic;
using System.Threading;

//----------- BEGIN CLASS CFPROCESSWAITCLOSE ------------------
namespace Sputnik
{
    public sealed class cfProcessWaitClose : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.throw2(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "(proc[, timeout])' Illegal number of output parameters!  This function requires 1 [, 2] statements)");
                return;
            }

            SputnikValue svObj = (Params[0].Compute(paramStack));
            RS.sv.Clear();
            SVList objList = RS.sv.AsList();
            objList.clear();

            // Each pass that still finds processes spends one unit, so a timeout of 2 gives three
            // checks and two sleeps (about 500 ms) before returning 0, and a timeout of 0 gives a
            // single check.
            int iTmo = Params.Count == 2 ? (Params[1].Compute(paramStack)).toInt() : 0;
            bool bTmo = Params.Count == 2;

            while (true)
            {
                // The lookup is repeated on every pass, so a process that exits between checks is
                // seen on the next one.
                List<ProcessFuncs.ProcessItem> procs = ProcessFuncs.GetProcessesByHandle(svObj);
                if (procs.Count <= 0)
                {
                    RS.sv.setInt(1);
                    return;
                }

                if (bTmo)
                {
                    if (iTmo <= 0)
                    {
                        break;
                    }
                    else
                    {
                        --iTmo;
                    }
                }

                Thread.Sleep(250);
            }
            RS.sv.setInt(0);
        }

        public override string Name
        {
            get
            {
                return "wait";
            }
        }
    }
}
//----------- END CLASS CFPROCESSWAITCLOSE ------------------
