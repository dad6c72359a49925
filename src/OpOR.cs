using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// Logical or: 1 when either operand is true, else 0.
    /// </summary>
    [Terminal("||")]
    public sealed class OpOR : Operator
    {
        public OpOR() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // OpBinary evaluates both operands before Calculate runs, so || does not
            // short-circuit. The right side and its side effects are always evaluated.
            if (OperatorHelper.SpecialsFound(OperatorType.OpOR, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpOR, core, var, mystack);
            else
                core.SetValueINT64((core.isTrue() || var.isTrue()) ? 1L : 0L);
        }
    }

    /// <summary>
    /// Addition; a class's own "+" takes precedence.
    /// </summary>
    [Terminal("+")]
    public sealed class OpAddPLUS : Operator
    {
        public OpAddPLUS() { }
        public override bool ReturnCORE { get { return false; } }

        /// <summary>
        /// Here core is replaced by the new value that + produces, not changed in place. OpBinary
        /// then returns that replacement.
        /// </summary>
        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // Only the left operand's class is checked for an overloaded "+".
            if (OperatorHelper.SpecialsFound(OperatorType.OpAddPLUS, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpAddPLUS, core, var, mystack);
            else
                core = core + var;
        }
    }

    /// <summary>
    /// Subtraction; a class's own "-" takes precedence.
    /// </summary>
    [Terminal("-")]
    public sealed class OpAddMINUS : Operator
    {
        public OpAddMINUS() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // Only the left operand's class is checked for an overloaded "-". As with +, core is
            // replaced by the result.
            if (OperatorHelper.SpecialsFound(OperatorType.OpAddMINUS, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpAddMINUS, core, var, mystack);
            else
                core = core - var;
        }
    }
}
