/*
 * Implements processExists, which passes its single evaluated argument unchanged to
 * ProcessFuncs.finder. The result is the PID of the first item finder returns, or 0 when the list
 * is empty.
 */
using System.Collections.Generic;


namespace Sputnik
{
    public sealed class cfProcessExists : COREFunction
    {
        public override string Name
        {
            get
            {
                return "processExists";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // One argument is required; any other count pushes a wrong-count error and returns
            // before the result is touched.
            if (Params.Count != 1)
            {
                mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "Processname expected.").ToString());
                return;
            }

            SputnikValue param = Params[0].Compute(paramStack);
            // The result value is cleared before the PID is written into it.
            RS.sv.Clear();
            SVList args = RS.sv.AsList();
            args.clear();
            List<ProcessFuncs.ProcessItem> procs = ProcessFuncs.finder(param);
            // Only the first entry is used, so with several matches the PID depends on the order
            // finder returns them in.
            if (procs.Count > 0)
            {
                RS.sv.i(procs[0].PID.ToInt64());
            }
            else
            {
                RS.sv.i(0L);
            }

        }
    }
}
