/*
 * Binary operators for division, multiplication, modulus, exponentiation and string append. Each
 * class is bound to its token text by TerminalAttribute. In Calculate, the left operand's type is
 * first checked for an overload of the operator, which then handles the operation through Eval.
 * Without an overload, "/", "*" and "%" use SputnikValue's C# operators and replace core through
 * the ref parameter. "**" and "." instead change the existing core object in place.
 */
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    //BEGIN THE MULTIPLICATIVES
    [TerminalAttribute("/")]
    public sealed class OpMultDIVIDE : Operator
    {
        public OpMultDIVIDE() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // EvalCast tests whether core's type defines an overload for division; only then is
            // Eval used.
            if (OperatorType.OpMultDIVIDE.EvalCast(core, mystack))
            {
                SputnikValue tmp2 = OperatorType.OpMultDIVIDE.Eval(core, var, mystack);
            }
            else
            {
                // The built-in operator yields a new value, and assigning it to the ref parameter
                // makes the caller's variable point at that result.
                core = core / var;
            }
        }
    }

    [TerminalAttribute("*")]
    public sealed class OpMultMULTIPLY : Operator
    {
        public OpMultMULTIPLY() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorType.OpMultMULTIPLY.EvalCast(core, mystack))
            {
                SputnikValue tmp2 = OperatorType.OpMultMULTIPLY.Eval(core, var, mystack);
            }
            else
            {
                // Same as division: the product replaces core through ref.
                core = core * var;
            }
        }
    }

    [TerminalAttribute("%")]
    public sealed class OpMultMODULUS : Operator
    {
        public OpMultMODULUS() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorType.OpMultMODULUS.EvalCast(core, mystack))
            {
                OperatorType.OpMultMODULUS.Eval(core, var, mystack);
            }
            else
            {
                // Same as division: the remainder replaces core through ref.
                core = core % var;
            }
        }
    }

    [TerminalAttribute("**")]
    public sealed class OpMultEXPONENTS : Operator
    {
        public OpMultEXPONENTS() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorType.OpMultEXPONENTS.EvalCast(core, mystack))
            {
                OperatorType.OpMultEXPONENTS.Eval(core, var, mystack);
            }
            else
            {
                // Exponentiation is applied in place through EQ with ExponentsEQ, so core keeps
                // the same object and no new value is made.
                core.EQ(var, SymEQType.ExponentsEQ);
            }
        }
    }

    [TerminalAttribute(".")]
    public sealed class OpAppend : Operator
    {
        public OpAppend() { }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorType.OpAppend.EvalCast(core, mystack))
            {
                OperatorType.OpAppend.Eval(core, var, mystack);
            }
            else
            {
                // Concat appends var to core in place; any other holder of that same object sees
                // the longer string.
                core.Concat(var);
            }
        }
    }
}
