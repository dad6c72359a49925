using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// If (condition) statement [Else statement]. The chosen statement runs as a statement list,
    /// so a Goto or label inside it is handled as in any list.
    /// </summary>
    public sealed class If : Computable
    {
        public Computable Condition;
        public List<Computable> Then;
        public List<Computable> Else;

        [Rule("<Stm> ::= ~If ~'(' <Expression> ~')' <Stm>")]
        [Rule("<Stm> ::= ~If ~'(' <Expression> ~')' <Then Stm> ~Else <Stm>")]
        [Rule("<Then Stm> ::= ~If ~'(' <Expression> ~')' <Then Stm> ~Else <Then Stm>")]
        public If(Computable Condition, Computable Then, Computable Else)
        {
            this.Condition = Condition;
            this.Then = ExpParser.Parse(Then);
            this.Else = ExpParser.Parse(Else);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            bool condition = Condition.GetSV(mystack).isTrue();
            if (mystack.bExceptionTriggered)
                return;
            mystack.ExecuteDECLS(ref RS, condition ? Then : Else);
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            return new SputnikValue("");
        }
    }
}
