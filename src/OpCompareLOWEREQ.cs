/*
 * Implements the <= operator, storing 1 in core when it is lower than or equal to var and 0
 * otherwise.
 */
using System.Collections.Generic;

namespace Sputnik
{
    [bsn.GoldParser.Semantic.Terminal("<=")]
    public sealed class OpCompareLOWEREQ : Operator
    {
        public OpCompareLOWEREQ()
        {
        }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorHelper.SpecialsFound(OperatorType.OpCompareLOWEREQ, core, mystack))
            {
                SputnikValue result = OperatorHelper.ExecuteSpecial(OperatorType.OpCompareLOWEREQ, core, var, mystack);

                // The special handler's result is turned into 1 or 0, and a null result is treated
                // as false.
                if ((result != null) && (Comparer.ToNormal(result)))
                    SputnikValue.SetTo(core, 1);
                else
                    SputnikValue.SetTo(core, 0);

                // The handler's result is freed only after core has been set from it.
                SputnikValue.Free(result);
            }
            else
                if (Comparer.LowerEqual(core, var))
                    SputnikValue.SetTo(core, 1);
                else
                    SputnikValue.SetTo(core, 0);
        }
    }
}
