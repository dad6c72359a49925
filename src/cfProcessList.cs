/*
 * Returns the running processes as a list of two-element lists, each holding a process name and
 * its PID as a 64-bit integer. The optional argument is passed through to
 * ProcessFuncs.EnumProcesses.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfProcessList : COREFunction
    {
        public override string Name
        {
            get { return MagicStrings.FUNC_PROCESS_LIST; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count != 0)
                && (Params.Count != 1))
            {
                set_error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, myFunctionName + " " + MagicStrings.PRINT_ERR_ARGS);
                return;
            }
            // With no argument the enumerator receives null.
            SputnikValue LocalSVL = null;
            if (Params.Count != 0)
            {
                LocalSVL = Params[0].Get(ref paramStack);
            }

            // RS is turned into a list and cleared, so any earlier contents are dropped before
            // entries are appended.
            RS.sv.SetList();
            SVList outList = RS.sv.GetArray();
            
            outList.Clear();
            
            foreach (ProcessFuncs.ProcessItem item in ProcessFuncs.EnumProcesses(LocalSVL))
            {
                // A fresh inner list per process keeps the entries independent of one another.
                SputnikValue localArray = new SputnikValue();
                localArray.SetList();
                SVList localArrayList = localArray.GetArray();
                
                localArrayList.Clear();
                
                localArrayList.Add(new SputnikValue(item.Name));
                localArrayList.Add(item.PID.ToInt64());
                
                outList.Add(localArray);
            }
        }
    }
}
