using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// While (condition) statement: the condition is tested before each pass.
    /// </summary>
    public sealed class While : Computable
    {
        public Computable Condition;
        public List<Computable> decl;

        [Rule("<Stm> ::= ~While ~'(' <Expression> ~')' <Stm>")]
        [Rule("<Then Stm> ::= ~While ~'(' <Expression> ~')' <Then Stm>")]
        public While(Computable Condition, Computable decl)
        {
            this.Condition = Condition;
            this.decl = ExpParser.Parse(decl);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // The condition is evaluated before every pass. An exception raised while evaluating
            // it still ends the loop.
            while (Condition.GetSV(mystack).isTrue() && !mystack.bExceptionTriggered)
            {
                bool redo;
                // A redo runs the body again without testing the condition.
                do
                {
                    redo = false;
                    mystack.ExecuteDECLS(ref RS, decl);
                    // An exception ends the loop at once and leaves RS.flag as it is.
                    if (mystack.bExceptionTriggered)
                        return;
                    // CONTINUE, BREAK and REDO are consumed here so they do not reach enclosing
                    // statements. GOTO and RETURN stay set for the caller to handle. Any other
                    // flag just goes on to the next test.
                    switch (RS.flag)
                    {
                        case ReturnFlag.CONTINUE: RS.flag = ReturnFlag.NONE; break;
                        case ReturnFlag.BREAK: RS.flag = ReturnFlag.NONE; return;
                        case ReturnFlag.REDO: RS.flag = ReturnFlag.NONE; redo = true; break;
                        case ReturnFlag.GOTO:
                        case ReturnFlag.RETURN:
                            return;
                    }
                } while (redo);
            }
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Used as a value, a loop gives an empty string.
            return new SputnikValue("");
        }
    }
}
