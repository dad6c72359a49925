/*
 * Represents a C-style for statement built by the grammar rules on its constructor, which flattens
 * the init, step and body tokens into Computable lists. Build runs the init list once, then loops
 * while Comparer.ToNormal says the condition's value is true, running the body and then the step
 * list. Loop-control flags set by the body are cleared here, except GOTO and RETURN, which are
 * left set for enclosing code.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class For : Computable
    {
        public SputnikValue ResultValue;
        public override ComputableType cType { get { return ComputableType.GENERIC; } }

        public List<Computable> Init;
        public Computable Condition;
        public List<Computable> Step;
        public List<Computable> decl;

        [bsn.GoldParser.Semantic.Rule("<Stm> ::= ~For ~'(' <Expressions> ~';' <Expression> ~';' <Expressions> ~')' <Stm>")]
        [bsn.GoldParser.Semantic.Rule("<Then Stm> ::= ~For ~'(' <Expressions> ~';' <Expression> ~';' <Expressions> ~')' <Then Stm>")]

        public For(XToken Init, Computable To, XToken Step, Computable decl)
        {
            ResultValue = new SputnikValue("");

            this.Init = ExpParser.Parse(Init);
            this.Condition = To;
            this.Step = ExpParser.Parse(Step);

            this.decl = ExpParser.Parse(decl);
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            bool myBreak = false;
            Execution.RunSmall(mystack, ref RS, Init);

            while (Comparer.ToNormal(Condition.Call(mystack)))
            {
                bool redo;
                do
                {
                    redo = false;

                    Execution.RunSmall(mystack, ref RS, decl);
                    // An exception raised in the body ends the loop at once, without running the
                    // step list.
                    if (mystack.bExceptionTriggered)
                        return;

                    switch (RS.flag)
                    {
                        case ReturnFlag.CONTINUE: RS.flag = ReturnFlag.NONE; break;
                        // Clearing BREAK stops it from also ending an outer loop; myBreak then
                        // skips the step list and leaves the while.
                        case ReturnFlag.BREAK:
                            myBreak = true; RS.flag = ReturnFlag.NONE; break;
                        // REDO reruns the body straight away, without rechecking the condition or
                        // running the step list.
                        case ReturnFlag.REDO:
                            RS.flag = ReturnFlag.NONE;
                            redo = true;
                            break;
                        case ReturnFlag.GOTO:
                        case ReturnFlag.RETURN:
                            return;
                    }
                } while (redo);

                if (myBreak)
                    break;

                Execution.RunSmall(mystack, ref RS, Step);
            }
        }
        public override void FreeMEM()
        {
            SputnikValue.Free(ResultValue);
        }
        /// <summary>
        /// A for statement yields no value; its result is always an empty string.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {
            ResultValue.SetValueSTRING("");
            return ResultValue;
        }
    }
}
