using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;

namespace Sputnik
{
    #region BASE thread clases

    /// <summary>
    /// Basic thread Create that executes a block of code
    /// Examples:
    ///     th_create("mythread",    "query(42, a, b, c)");
    ///     th_create("buffwriter",  "writebuff();");
    /// </summary>
    public sealed class cfThreadCreate : COREFunction
    {
        #region Overrides
        public override string Name {
            get {
                return "th_create";
            }
        }

        /// <summary>
        /// Success leaves 1 in RS and every early exit leaves 0. Problems are reported through
        /// mystack rather than thrown back to the script.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 2 parameters");
                return;
            }
            string name = Params[0].Evaluate(this, paramStack).AsString();
            string code = Params[1].Evaluate(this, paramStack).AsString();
            RS.sv.iv = 0;                       // default false
            // Thread names are unique keys. A second create with a name still in threadList fails;
            // it does not replace the existing thread.
            if (mystack.myInterp.threadList.ContainsKey(name))
            {
                mystack.Error_Nice(STACKErrors.THREAD_ALREADY_EXISTS, this.mykind + ": thread already exists. Name: " + name);
                return;
            }

            ParsedStart mytc = new ParsedStart();

            // defensive code, make sure the code passed in is parsable
            {
                List<string> tt = new List<string>();
                tt.Add(code);
                // The whole code string is parsed as one source unit before any thread exists. A
                // null Start means the parse failed, so nothing is started or registered.
                mytc.newStart = Parser.Instance.Parse("", tt);
            }
            if (mytc.newStart  == null )
            {
                mystack.Error_Nice(STACKErrors.PARSE_FAILED, this.mykind +": failed to parse code");
                return;
            }
            ThreadWorker RunIt = new ThreadWorker();
            RunIt.Parsed = mytc;

            // Copy lambdas to mystack
            mystack.myInterp.AddStuffToInterp(mytc.newStart.decls.declList, mystack);

            RunIt.ThreadState = new ThreadStruct();

            RunIt.myRS = new ReturnStruct();
            RunIt.myRS.flag = ReturnFlag.NONE;
            RunIt.myRS.label = "";
            RunIt.myRS.sv = new SputnikValue();
            RunIt.myRS.myThread = name;

            // Each thread gets its own STACK on the shared interpreter, so its locals stay apart
            // from the caller's.
            RunIt.myStack = new STACK (mystack.myInterp, true);

            // ThreadState points at the same ReturnStruct and STACK as the worker, so Run can
            // release them through it when the script ends.
            RunIt.ThreadState.ReturnState = RunIt.myRS;
            RunIt.ThreadState.myStack = RunIt.myStack;

            Thread t = new Thread(new ThreadStart(RunIt.Run));

            RunIt.ThreadState.thread = t;
            RunIt.ThreadState.name = name;

            // This must come before Start, because .NET rejects a change of apartment state once
            // the thread is running.
            t.SetApartmentState(ApartmentState.STA);                // needed for AL, (Which uses axioncontrol, which uses active X).

            // Registering under the name makes later th_create calls with the same name fail until
            // Run removes this entry.
            mystack.myInterp.threadList.Add(RunIt.ThreadState);
            t.Start();

            RS.sv.iv = 1;                    // default true

       } // eo Call()

        #endregion

        internal sealed class ParsedStart
        {
            public Start  newStart;
        }

        internal sealed class ThreadWorker
        {
            public ParsedStart Parsed;
            public ThreadStruct ThreadState;
            public ReturnStruct myRS;
            public STACK myStack;

            /// <summary>
            /// This runs on the new thread. Once the script code returns, the thread unregisters
            /// itself and releases its stack and return value. Any exception from that cleanup is
            /// swallowed so the error report below still runs.
            /// </summary>
            public void Run()
            {
                // Running in separate thread now
                myStack.ExecuteDECLS(ref myRS, Parsed.newStart.decls.declList);

                // Out of code in thread so remove self from threadList and clean up
                try {
                    myStack.myInterp.threadList.Remove(ThreadState);
                    ThreadState.ReturnState.sv.Dispose();
                    ThreadState.name = null;
                    ThreadState.myStack.Dispose();
                    ThreadState.myStack = null;
                } catch {
                    //.. trap any threading errors
                }
                if(myStack.bExceptionTriggered) {
                    myStack.sExceptionMsg = "ERROR: in thread [" + myRS.myThread + "]. Message: " + myStack.sExceptionMsg;
                    myStack.myInterp.Exception(myStack);
                }
            }
        } // eo ThreadWorker class
    } //eo cfThread (thread objects)

    #endregion

}// eo NameSpace Sputnik
