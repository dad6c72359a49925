/*
 * Operator for the "|" terminal: Calculate first asks OperatorHelper whether special handling
 * applies to this operator, core and the stack, and only when it does not is core replaced by core
 * | @var.
 */
using bsn.GoldParser.Semantic;


namespace Sputnik

{
    [Terminal("|")]
    public sealed class BinOR : Operator

    {
        public BinOR()
        {}

        public override bool ReturnCORE
        {
            get { return false; }
        }	
        
        public
        override
        void 
	Calculate( ref SputnikValue core, SputnikValue @var, STACK mystack )
      	{
		if ( OperatorHelper.SpecialsFound( OperatorType.BinOR, core, mystack ) )
		     OperatorHelper.ExecuteSpecial( OperatorType.BinOR, core, @var, mystack ) ;
  		 else
  		   core = core|@var ;
      	}

      
    }
}
