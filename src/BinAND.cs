using System;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	/*=== ARITMETHIC OPERATORS ===*/
		#region Binary and
		[Terminal("&")]
		public sealed class BinAND : Operator
		{
			public BinAND() { }
			/// <summary>
			/// Reports false for ReturnCORE.
			/// </summary>
			public override bool ReturnCORE { get { return false; } }
			public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
			{
				// A class's own "&" runs first.
				// Numeric operands are routed to Bit.ANDb. Any other operands have core replaced
				// by the result of Multi.ANDB.
				if (OperatorHelper.SpecialsFound(OperatorType.BinAND, core, mystack))
					OperatorHelper.ExecuteSpecial(OperatorType.BinAND, core, var, mystack);
				else if (Func.isNumber(OperatorType.BinAND, core, mystack))
				{	
                    SputnikValue val=Bit.ANDb(OperatorType.BinAND,core, var, mystack);
				}
				else
                    core = Multi.ANDB(core, var);
			}
		}
		 #endregion
}
