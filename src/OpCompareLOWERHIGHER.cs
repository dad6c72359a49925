/*
 * Implements the <> operator, storing 1 in core when it compares lower or higher than var and 0
 * otherwise.
 */
using System.Collections.Generic;

namespace Sputnik
{
    [bsn.GoldParser.Semantic.Terminal("<>")]
    public sealed class OpCompareLOWERHIGHER : Operator
    {
        public OpCompareLOWERHIGHER()
        {
        }
        public override bool ReturnCORE { get { return false; } }

        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            if (OperatorHelper.SpecialsFound(OperatorType.OpCompareLOWERHIGHER, core, mystack))
            {
                SputnikValue result = OperatorHelper.ExecuteSpecial(OperatorType.OpCompareLOWERHIGHER, core, var, mystack);

                // With a special handler, its result alone decides the outcome; null or a value
                // ToNormal rejects gives 0.
                if ((result != null) && (Comparer.ToNormal(result)))
                    SputnikValue.SetTo(core, 1);
                else
                    SputnikValue.SetTo(core, 0);

                SputnikValue.Free(result);
            }
            else
                if ((Comparer.LowerThan(core, var)) || (Comparer.HigherThan(core, var)))
                    SputnikValue.SetTo(core, 1);
                else
                    SputnikValue.SetTo(core, 0);
        }
    }
}
