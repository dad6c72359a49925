/*
 * Script function Wait polls the window list for a window matching a title and optional text. It
 * sets RS.sv to 1 once such a window is found, or to 0 when the timeout, given in seconds, has run
 * out.
 */
using System.Collections.Generic;
using Singletons;

namespace Sputnik
{
    public sealed class cfWinWait : COREFunction
    {
        public override string Name
        {
            get { return "Wait"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2 && Params.Count != 3)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(36388));
                return;
            }

            SputnikValue title = core.up(Params[0], paramStack);

            // An object title is placed between two pooled strings around its object value; any
            // other title is used as plain text.
            string sTitle = (core.isObject(title)) ? StringPool.ReadString(3015) + core.toObject(title) + StringPool.ReadString(3028) : core.toStr(title);

            string sText = (Params.Count > 1) ? core.toStr(core.up(Params[1], paramStack)) : "";
            int iTimeout = (Params.Count > 2) ? core.toInt(core.up(Params[2], paramStack)) : 0;
            // Whether the third argument is present, not its value, decides if the wait is
            // bounded.
            bool noTimeout = Params.Count < 3;

            // Seconds become milliseconds, so a timeout of 3 gives 3000 ms; zero or negative
            // returns 0 without a single window check, and an omitted one waits without end.
            iTimeout *= 1000;
            while (true)
            {
                if (iTimeout > 0 || noTimeout)
                {
                    List<WinFuncs.WindowItem> L = WinFuncs.getWindows(sTitle, sText);
                    if (L.Count > 0)
                    {
                        RS.sv.setInt(1);
                        return;
                    }
                }
                else
                {
                    RS.sv.setInt(0);
                    return;
                }
                // Each pass takes WinWaitDelay off the budget and then sleeps that long, so a 2000
                // ms budget with a 500 ms delay checks four times and then returns 0.
                iTimeout -= WinFuncs.WinWaitDelay;
                System.Threading.Thread.Sleep(WinFuncs.WinWaitDelay);
            }
        }
    }
}
