using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// Return [value]; ends the function and hands the value (or "") to its caller.
    /// </summary>
    public sealed class Return : Computable
    {
        public Computable expr;

        [Rule("<Normal Stm> ::= ~Return <Expression> ~';'")]
        [Rule("<Normal Stm> ::= ~Return ~';'")]
        public Return(Computable expr)
        {
            this.expr = expr;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            SputnikValue value = expr != null ? expr.GetSV(mystack) : new SputnikValue("");
            // The value is copied, because the function's own variables are freed on return.
            if (!ReferenceEquals(value, RS.sv))
                RS.sv.CloneSV(value);
            RS.flag = ReturnFlag.RETURN;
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
