using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// condition ? a : b — only the chosen side is evaluated.
    /// </summary>
    public sealed class OpTernary : Computable
    {
        public Computable Condition;
        public Computable IfTrue;
        public Computable IfFalse;

        [Rule("<Op If> ::= <Op Or> ~'?' <Op If> ~':' <Op If>")]
        public OpTernary(Computable Condition, Computable IfTrue, Computable IfFalse)
        {
            this.Condition = Condition;
            this.IfTrue = IfTrue;
            this.IfFalse = IfFalse;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // This copies into RS.sv even when GetSV returns RS.sv itself.
            RS.sv.CloneSV(GetSV(mystack));
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // The condition is evaluated once. The chosen branch's value is returned as that
            // branch gives it, with no copy made here.
            return Condition.GetSV(mystack).isTrue() ? IfTrue.GetSV(mystack) : IfFalse.GetSV(mystack);
        }
    }

    /// <summary>
    /// ( expression ) — the value of the expression inside.
    /// </summary>
    public sealed class ExprGroup : Computable
    {
        public Computable expr;

        [Rule("<Value> ::= ~'(' <Expression> ~')'")]
        public ExprGroup(Computable expr)
        {
            this.expr = expr;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(GetSV(mystack));
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Parentheses only group at parse time. At run time the inner value is returned as it
            // is.
            return expr.GetSV(mystack);
        }
    }
}
