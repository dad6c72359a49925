/*
 * Implements the ^ operator: if OperatorHelper reports a special handler for these operands it
 * runs that, otherwise core gets the Arithmetic.BinaryXOR result.
 */
namespace Sputnik
{
    [bsn.GoldParser.Semantic.Terminal("^")]
    public sealed class BinXOR : Operator
    {
        public BinXOR()
        {
        }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorHelper.SpecialsFound(OperatorType.BinXOR, core, mystack))
            {
                // The override's result is stored in core.
                OperatorHelper.ExecuteSpecial(OperatorType.BinXOR, core, var, mystack);
            }
            else
            {
                // The ref parameter is rebound to whatever BinaryXOR returns, which is why core is
                // passed by reference.
                core = Arithmetic.BinaryXOR(core, var);
            }
        }
    }
}
