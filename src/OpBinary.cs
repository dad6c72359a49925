using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// left operator right. An assignment operator (ReturnCORE) works on the left variable itself
    /// and yields it; any other operator works on a copy of the left value and yields the result.
    /// </summary>
    public sealed class OpBinary : Computable
    {
        public Computable Left;
        public Operator Op;
        public Computable Right;

        [Rule("<Op Assign> ::= <Op If> <Assign Op> <Op Assign>")]
        [Rule("<Op Or> ::= <Op Or> '||' <Op And>")]
        [Rule("<Op And> ::= <Op And> '&&' <Op BinOR>")]
        [Rule("<Op BinOR> ::= <Op BinOR> '|' <Op BinXOR>")]
        [Rule("<Op BinXOR> ::= <Op BinXOR> '^' <Op BinAND>")]
        [Rule("<Op BinAND> ::= <Op BinAND> '&' <Op Equate>")]
        [Rule("<Op Equate> ::= <Op Equate> <Equate Op> <Op Compare>")]
        [Rule("<Op Compare> ::= <Op Compare> <Compare Op> <Op Shift>")]
        [Rule("<Op Shift> ::= <Op Shift> <Shift Op> <Op Add>")]
        [Rule("<Op Add> ::= <Op Add> <Add Op> <Op Mult>")]
        [Rule("<Op Mult> ::= <Op Mult> <Mult Op> <Op Unary>")]
        public OpBinary(Computable Left, Operator Op, Computable Right)
        {
            this.Left = Left;
            this.Op = Op;
            this.Right = Right;
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        /// <summary>
        /// A cloned value goes into RS.sv only when GetSV returned a different object, so RS.sv is
        /// never cloned onto itself.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            SputnikValue result = GetSV(mystack);
            if (!ReferenceEquals(result, RS.sv))
                RS.sv.CloneSV(result);
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // An assignment operator gets the left variable itself, so Calculate changes that
            // variable. Any other operator gets a copy, so the left variable keeps its value. Left
            // is evaluated before Right.
            SputnikValue core = Op.ReturnCORE ? Left.GetSV(mystack) : new SputnikValue(Left.GetSV(mystack), false);
            SputnikValue var = Right.GetSV(mystack);
            // Calculate takes core by ref and may replace it, so the value returned can be a new
            // object rather than the copy.
            Op.Calculate(ref core, var, mystack);
            return core;
        }
    }
}
