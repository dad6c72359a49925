/*
 * Three script-callable core functions, each run through Call with the raw parameter list and the
 * caller's stack. eval parses a code snippet, registers its declarations with the interpreter and,
 * depending on its mode, runs it. processsetpriority changes the priority class of a process found
 * from a PID value. mysqlfetchreset rewinds the rows of a MySQL result object. Each first checks
 * its argument count and, when it is wrong, reports a usage error on the stack and returns without
 * setting RS.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfEval : COREFunction
    {
        public cfEval() { }

        public override string Name { get { return "eval"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, MyErrors.USAGE(Name, "Usage: eval(expr[,1]) \nEvals the given PSL code snippet into another PSL runtime environment.  The result of the snippet is also returned."));
                return;
            }
            // The optional second argument selects the mode. 0, the default, runs the snippet in
            // the caller's current scope. Any positive value runs it inside a pushed block scope.
            // Exactly 2 only registers the declarations and runs nothing. Negative values behave
            // like 0.
            int newScope = 0;
            if (Params.Count >= 2)
            {
                newScope = Functions.GetParamAsInt(Functions.GetParamComputable(Params[1], paramStack));
            }
            List<string> myKeywords = new List<string>();
            myKeywords.Add(Functions.GetParamAsString(Functions.GetParamComputable(Params[0], paramStack)));
            // The snippet text is the only entry in the list handed to the parser, and a null
            // result means parsing failed.
            Start pslCode = Parser.Instance.Parse("", myKeywords);
            if (pslCode != null)
            {
                if (pslCode.decls.declList.Count > 0)
                {
                    // Declarations are registered before any execution, so mode 2 still adds them
                    // to the interpreter even though nothing runs.
                    mystack.myInterp.AddStuffToInterp(pslCode.decls.declList, mystack);
                    if (newScope != 2)
                    {
                        // A separate return struct, starting as a none value, collects the
                        // snippet's result, so the caller's RS is only written by the copy below.
                        ReturnStruct evalRS = new ReturnStruct();
                        evalRS.sv = Functions.CreateNoneType("");
                        evalRS.label = "";
                        evalRS.flag = ReturnFlag.NONE;
                        // For example, eval(code, 1) pushes a block scope here, runs the
                        // statements and pops it afterwards. The Push and Pop must stay paired so
                        // the caller's scope is restored.
                        if (newScope > 0)
                        {
                            VariableTable.Push(ScopeType.BLOCK, mystack);
                        }
                        Functions.ProcessStatementList(mystack, ref evalRS, pslCode.decls.declList);
                        if (newScope > 0)
                        {
                            VariableTable.Pop(mystack);
                        }
                        // The snippet's result is copied into the caller's return value, and the
                        // temporary value is then released.
                        SputnikLib.PatchRetAndEvalable(RS.sv, evalRS.sv);
                        evalRS.sv.Dispose();
                    }
                }
                else
                {
                    // A snippet that parses to no statements returns an empty string.
                    RS.sv.sValue = "";
                }
            }
            else
            {
                // When the parser returns null, a parse error is reported and RS is left unset.
                mystack.AddError(STACKErrors.PARSE_FAILED, MyErrors.ERROR_STR_ENUM(MyErrors.ERROR_ENUM.PARSE_FAILED));
            }
        }
    }
    public sealed class cfProcessSetPriority : COREFunction
    {
        public cfProcessSetPriority() { }
        
        public override string Name { get { return "processsetpriority"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, MyErrors.USAGE(Name, "usage: processsetpriority(pid, 0|1|2|3|4|5, 1) where 0 = idle, 1 = normal, 2 = high, 3 = realtime, 4 = belownormal, 5 = abovenormal; returns 1 on success or 0 on failure"));
                return;
            }
            // The PID argument is turned into a list of matching processes, and only the first
            // entry's PID is used below.
            SputnikValue PIDVal = Functions.GetParamComputable(Params[0], paramStack);
            // The return value is initialised and its list cleared before the lookup, and it ends
            // as the integer 0 or 1.
            SputnikLib.InitRet(RS.sv);
            SVList rVal = SputnikLib.GetRetAsLIST(RS.sv);
            SputnikLib.ResetLIST(rVal);
            List<ProcessFuncs.ProcessItem> list = SputnikProcess.CreateProcessItemList(PIDVal);
            if (list.Count > 0)
            {
                // The result defaults to failure and is raised to 1 only when SetPriorityClass
                // reports success.
                SputnikLib.SetRetIntVal(RS.sv, 0);
                #region code from openprocess
                // Access mask 0x200 is requested when opening the handle used for the priority
                // change.
                int dwDesiredAccess = 0x200;
                bool bInheritHandle = false;
                IntPtr RethVal, dwProcessId = (IntPtr)list[0].PID;
                RethVal = SputnikProcess.OpenProcess((SputnikProcess.ProcessAccess)dwDesiredAccess, bInheritHandle, dwProcessId.ToInt32());
                #endregion

                // Maps the script codes 0 to 5, in the order given in the usage text, to the
                // priority class values passed to SetPriorityClass. Any other code leaves
                // SetToThis at 0, so no call is made and the result stays 0.
                UInt32 SetToThis = 0;
                switch (Functions.GetParamAsInt(Functions.GetParamComputable(Params[1], paramStack)))
                {
                    case 0:
                        SetToThis = 0x40;
                        break;
                    case 1:
                        SetToThis = 0x20;
                        break;
                    case 2:
                        SetToThis = 0x80;
                        break;
                    case 3:
                        SetToThis = 0x100;
                        break;
                    case 4:
                        SetToThis = 0x4000;
                        break;
                    case 5:
                        SetToThis = 0x8000;
                        break;
                }
                if (SetToThis > 0)
                {
                    if (SputnikProcess.SetPriorityClass(RethVal, SetToThis) == true)
                        SputnikLib.SetRetIntVal(RS.sv, 1);
                }
                // The handle is closed whether or not the priority change succeeded.
                SputnikProcess.CloseHandle(RethVal);
            }
            else
                SputnikLib.SetRetIntVal(RS.sv, 0);
        }
    }
    public sealed class cfMySQLFetchReset : COREFunction
    {
        public cfMySQLFetchReset() { }
        
        public override string Name { get { return "mysqlfetchreset"; } }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, MyErrors.USAGE(Name, "mysqlfetchreset(sqlObj)"));
                return;
            }
            SputnikValue sqlSV = Functions.GetParamComputable(Params[0], paramStack);
            // Only an object whose object type is MYSQLDATA is accepted, and anything else falls
            // through to the error path.
            if (sqlSV.type == SVType.OBJECT)
            {
                if (sqlSV.GetObjType() == SVObjType.MYSQLDATA)
                {
                    MySQLData myData = (MySQLData)sqlSV.GetObject().oVal;
                    // Rewinds the result's rows so fetching can start again, then returns 1.
                    myData.ResetRows();
                    SputnikLib.SetRetIntVal(RS.sv, 1);
                    return;
                }
            }
            // Non-object values and objects of other types are both reported as OBJECT_NULL and
            // return 0.
            mystack.AddError(STACKErrors.OBJECT_NULL, "mysqlfetchreset(sqlObj)");
            SputnikLib.SetRetIntVal(RS.sv, 0);
        }
    }
}
