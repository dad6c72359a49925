/*
 * Implements the script function RunWait, which starts a program or a block of inline code, waits
 * for it, and returns its exit code. Optional arguments are read by position. CommandManager
 * resolves the first argument into something runnable, SputnikProcess builds the process, and a
 * second SputnikProcess.Call runs it and waits. With window style 2 the result becomes a
 * three-item list instead of a number.
 */
#region

using System.Collections.Generic;

#endregion

namespace Sputnik
{
    public sealed class cfRunWait : COREFunction
    {
        public cfRunWait() { }
        public override string Name => "RunWait";
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            // runwait(PathToEXE / InlineEXEString, Visible, StandardInput, StandardInputEncoding, CreateNoWindow, WindowStyle)
            string EXE = SputnikValue.GetString(SputnikValue.Deref(Params[0], paramStack));
            // -1 marks Visible and CreateNoWindow as not given, so SputnikProcess can tell them
            // apart from an explicit 0.
            int Visible = (Params.Count > 1) ? SputnikValue.getInt(SputnikValue.Deref(Params[1], paramStack)) : -1;
            string STDIN = (Params.Count > 2) ? SputnikValue.GetString(SputnikValue.Deref(Params[2], paramStack)) : "";
            string STDINEncod = (Params.Count > 3) ? SputnikValue.GetString(SputnikValue.Deref(Params[3], paramStack)) : "";
            int CreateNoWindow =
                (Params.Count > 4) ? SputnikValue.getInt(SputnikValue.Deref(Params[4], paramStack)) : -1;
            int WindowStyle = (Params.Count > 5) ? SputnikValue.getInt(SputnikValue.Deref(Params[5], paramStack)) : 0;

            // Check for inline code passed as the first parameter
            EXE = CommandManager.CheckForExternalCode(EXE, STDINEncod);
            // An empty string means the first argument could not be resolved, and the function
            // returns 0 without starting anything.
            if (EXE == "") // if noninline code, and icorrect path
            {
                SputnikValue.int2sv(RS.sv, 0);
                return;
            }

            // I'm NOT supplying a mystack otherwise I'd need to
            // handle starting/stoping the stack all over again        
            SputnikProcess SP = SputnikProcess.Call(false, EXE, STDINEncod, STDIN, CreateNoWindow, 
                WindowStyle, true, Visible);
            // Only style 2 changes the shape of the result. Every other value returns just the
            // exit code.
            switch (WindowStyle)
            {
                case 2:
                    // array with 0 = Exit, 1 = STDOUT, 2 = STDERR
                    RS.sv.ReInit();
                    SVList list = RS.sv.AsList();
                    list.Clear();
                    // The wait and exit code come first, so STDOUT and STERROR are read only after
                    // the process has ended.
                    SVList.insert(list, CV.int2sv(SputnikProcess.Call(SP, mystack)));
                    SVList.insert(list, new SputnikValue(SP.STDOUT));
                    SVList.insert(list, new SputnikValue(SP.STERROR));
                    break;
                default:
                    SputnikValue.int2sv(RS.sv, SputnikProcess.Call(SP, mystack));
                    break;
            }
        }
    }
}
