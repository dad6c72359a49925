using System;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    // The equality operators: each yields 1 or 0, and a class's own operator takes precedence.

    /// <summary>
    /// == : value equality.
    /// </summary>
    [Terminal("==")]
    public sealed class OpEquateEQ : Operator
    {
        public OpEquateEQ() { }
        /// <summary>
        /// Because ReturnCORE is false, core is a copy of the left value, so writing the 1 or 0
        /// into it leaves the left variable unchanged.
        /// </summary>
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // Only the left operand is checked for an overloaded operator. A class on the right
            // side alone is never consulted.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateEQ, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateEQ, core, var, mystack);
            else
                core.SetValueINT64((core == var) ? 1L : 0L);
        }
    }

    /// <summary>
    /// === : value equality of two values of the same type.
    /// </summary>
    [Terminal("===")]
    public sealed class OpEquateEQI : Operator
    {
        public OpEquateEQI() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // This gives 1 only when TYPE() matches as well as ==. Operands of different types
            // give 0 even where == alone would hold.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateEQI, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateEQI, core, var, mystack);
            else
                core.SetValueINT64((core.TYPE() == var.TYPE() && core == var) ? 1L : 0L);
        }
    }

    /// <summary>
    /// != : value inequality.
    /// </summary>
    [Terminal("!=")]
    public sealed class OpEquateNEQ : Operator
    {
        public OpEquateNEQ() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateNEQ, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateNEQ, core, var, mystack);
            else
                core.SetValueINT64((!(core == var)) ? 1L : 0L);
        }
    }

    /// <summary>
    /// !== : inequality of value or type.
    /// </summary>
    [Terminal("!==")]
    public sealed class OpEquateNEQI : Operator
    {
        public OpEquateNEQI() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // This is the exact negation of ===, so a type mismatch alone gives 1.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateNEQI, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateNEQI, core, var, mystack);
            else
                core.SetValueINT64((!(core.TYPE() == var.TYPE() && core == var)) ? 1L : 0L);
        }
    }

    /// <summary>
    /// ~= : text equality, ignoring case.
    /// </summary>
    [Terminal("~=")]
    public sealed class OpEquate : Operator
    {
        public OpEquate() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // Both sides are converted to text and compared by code unit after case mapping, with
            // no culture. For example, "ABC" ~= "abc" gives 1.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquate, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquate, core, var, mystack);
            else
                core.SetValueINT64((string.Equals((string)core, (string)var, StringComparison.OrdinalIgnoreCase)) ? 1L : 0L);
        }
    }

    /// <summary>
    /// ~== : exact text equality.
    /// </summary>
    [Terminal("~==")]
    public sealed class OpEquateSTRICT : Operator
    {
        public OpEquateSTRICT() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // The comparison is ordinal with case kept, so "ABC" ~== "abc" gives 0.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateSTRICT, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateSTRICT, core, var, mystack);
            else
                core.SetValueINT64((string.Equals((string)core, (string)var, StringComparison.Ordinal)) ? 1L : 0L);
        }
    }

    /// <summary>
    /// ~!= : text inequality, ignoring case.
    /// </summary>
    [Terminal("~!=")]
    public sealed class OpEquateNOT : Operator
    {
        public OpEquateNOT() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // This is the negation of ~=, so "ABC" ~!= "abc" gives 0.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateNOT, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateNOT, core, var, mystack);
            else
                core.SetValueINT64((!string.Equals((string)core, (string)var, StringComparison.OrdinalIgnoreCase)) ? 1L : 0L);
        }
    }

    /// <summary>
    /// ~!== : exact text inequality.
    /// </summary>
    [Terminal("~!==")]
    public sealed class OpEquateNOTSTRICT : Operator
    {
        public OpEquateNOTSTRICT() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // This is the negation of ~==, so "ABC" ~!== "abc" gives 1.
            if (OperatorHelper.SpecialsFound(OperatorType.OpEquateNOTSTRICT, core, mystack))
                OperatorHelper.ExecuteSpecial(OperatorType.OpEquateNOTSTRICT, core, var, mystack);
            else
                core.SetValueINT64((!string.Equals((string)core, (string)var, StringComparison.Ordinal)) ? 1L : 0L);
        }
    }
}
