/*
 * Runs a script try/catch/finally statement and defines the shift operators. Try.Build runs the
 * try block in its own block scope and reaches the catch block by one of two routes: the stack's
 * bExceptionTriggered flag once the block finishes, or a .NET exception caught around it. Either
 * way the catch runs in a fresh scope and may declare the exception variable that ExceptionE
 * names. A finally block, when present, runs last with RS's flag and value saved and restored. The
 * shift operators defer to OperatorHelper's special handling when it applies and otherwise shift
 * core's number by var's.
 */
using System;
using bsn.GoldParser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class Try : Computable
    {
        public SputnikValue outputSV;
        public Block TryBlock, CATCH, FINALLY;
        public ExceptionE EXCEPTION;
        [Rule("<Normal Stm> ::= ~Try <Block> ~Catch <Exception> <Block> ~Finally <Block>")]
        [Rule("<Normal Stm> ::= ~Try <Block> ~Catch <Exception> <Block>")]
        public Try(Block TRY, ExceptionE EXCEPTION, Block CATCH, Block FINALLY)
        {
            this.outputSV = new SputnikValue("");
            this.TryBlock = TRY;
            this.CATCH = CATCH;
            this.FINALLY = FINALLY;
            this.EXCEPTION = EXCEPTION;
        }
        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // Set once the flag-driven catch has started, so a host exception that reaches the
            // outer catch afterwards does not run the catch block a second time.
            bool fromException = false;
            // Recorded before any scope is entered, so the host-exception path below can compare
            // the scope count against it.
            int depth = VariableTable.GetStackCount(mystack);
            try
            {
                mystack.enterDict(ScopeType.BLOCK);
                try
                {
                    mystack.all_decls(ref RS, TryBlock.stmList.declList);
                }
                finally
                {
                    mystack.leaveDict();
                }
                // This route handles an exception signalled through the stack's flag rather than
                // thrown.
                if ((mystack.bExceptionTriggered == true))
                {
                    fromException = true;
                    mystack.enterDict(ScopeType.BLOCK);
                    try
                    {
                        // The named variable gets a hash whose two entries are the exception type
                        // as a number and then its message.
                        if ((this.EXCEPTION.UseException == true))
                        {
                            SputnikValue ev = new SputnikValue();
                            ev.BuildHASH();
                            SVList evl = ev.SVList();
                            evl.Clear();
                            evl.Add(new SputnikValue((double)(mystack.eExceptionType)));
                            evl.Add(new SputnikValue((string)(mystack.sExceptionMsg)));
                            mystack.Declare(EXCEPTION.theSV.value, ev, SymEQType.EQ);
                        }
                        // Clearing before the catch body lets it run normally; clearing again
                        // after it keeps an exception raised inside the catch from reaching outer
                        // code.
                        mystack.exceptionClear();
                        mystack.all_decls(ref RS, CATCH.stmList.declList);
                        if ((mystack.bExceptionTriggered == true))
                        {
                            mystack.exceptionClear();
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        mystack.leaveDict();
                    }
                }

            }
            catch
            {
                if ((fromException == false))
                {
                    // The finally above left the innermost scope; when a block inside the try threw,
                    // that was the block's scope, and the try block's own scope goes here.
                    if (VariableTable.GetStackCount(mystack) == depth + 1)
                        mystack.leaveDict();
                    // The catch block runs in a fresh scope, with the same exception variable and
                    // clearing steps as the flag route.
                    mystack.enterDict(ScopeType.BLOCK);
                    if ((this.EXCEPTION.UseException == true))
                    {
                        SputnikValue ev = new SputnikValue();
                        ev.BuildHASH();
                        SVList evl = ev.SVList();
                        evl.Clear();
                        evl.Add(new SputnikValue((double)(mystack.eExceptionType)));
                        evl.Add(new SputnikValue((string)(mystack.sExceptionMsg)));
                        mystack.Declare(EXCEPTION.theSV.value, ev, SymEQType.EQ);
                    }
                    mystack.exceptionClear();
                    mystack.all_decls(ref RS, CATCH.stmList.declList);
                    if ((mystack.bExceptionTriggered == true))
                    {
                        mystack.exceptionClear();
                    }
                    mystack.leaveDict();
                }
            }
            finally
            {
                // The finally block runs on every path, including after a swallowed exception. It
                // runs whole, then a Return, Break ... of the try goes on with its own value.
                if ((this.FINALLY != null))
                {
                    ReturnFlag flag = RS.flag;
                    // RS.sv is set aside here because the finally body writes into RS.
                    SputnikValue value = new SputnikValue(RS.sv, false);
                    RS.flag = ReturnFlag.NONE;
                    mystack.enterDict(ScopeType.BLOCK);
                    mystack.all_decls(ref RS, FINALLY.stmList.declList);
                    mystack.leaveDict();
                    // A flag set by the finally body itself, such as its own Return, is kept along
                    // with its value instead of the saved ones.
                    if (RS.flag == ReturnFlag.NONE)
                    {
                        RS.flag = flag;
                        RS.sv.CloneSV(value);
                    }
                }
            }
        }
        public override void FreeMEM()
        {
            outputSV.set("");
        }
        public override SputnikValue GetSV(STACK mystack)
        {
            return (outputSV);
        }
    }

    public sealed class ExceptionE : Computable
    {
        public SputnikValue mySV;
        public SVValue theSV;
        public bool UseException;
        /// <summary>
        /// The empty rule supplies null, which turns UseException off, so no variable is declared
        /// in the catch.
        /// </summary>
        [Rule("<Exception> ::= ")]
        [Rule("<Exception> ::= ~'(' SV ~')'")]
        public ExceptionE(SVValue theSV)
        {
            this.mySV = new SputnikValue("");
            this.theSV = theSV;
            if (this.theSV == null)
                this.UseException = false;
            else
                this.UseException = true;
        }
        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }
        /// <summary>
        /// Does nothing; Try reads UseException and theSV directly.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {

        }
        public override void FreeMEM()
        {
            mySV.set("");
        }
        public override SputnikValue GetSV(STACK mystack)
        {
            return (mySV);
        }
    }
    [Terminal("<<")]
    public sealed class OpShiftLEFT : Operator
    {
        public OpShiftLEFT()
        {
        }
        public override bool ReturnCORE
        {
            get { return false; }
        }
        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // When OperatorHelper reports a special handler for core, that handler performs the
            // shift and the numeric shift below is skipped.
            if (OperatorHelper.SpecialsFound(OperatorType.OpShiftLEFT, core, mystack) == true)
            {
                OperatorHelper.ExecuteSpecial(OperatorType.OpShiftLEFT, core, var, mystack);
                return;
            }
            // The shifted number overwrites core in place.
            core.set(core.number << var.number);
        }
    }

    [Terminal(">>")]
    public sealed class OpShiftRIGHT : Operator
    {
        public OpShiftRIGHT()
        {
        }
        public override bool ReturnCORE
        {
            get { return false; }
        }
        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // A special handler for core takes precedence over the numeric right shift.
            if (OperatorHelper.SpecialsFound(OperatorType.OpShiftRIGHT, core, mystack) == true)
            {
                SputnikValue rv = OperatorHelper.ExecuteSpecial(OperatorType.OpShiftRIGHT, core, var, mystack);
                return;
            }
            core.set(core.number >> var.number);
        }
    }
}
