/*
 * Runs a switch statement: the expression is evaluated once and cases are compared in order, and
 * after a match later bodies run without comparison until BREAK. A body repeats while it leaves
 * REDO, and RETURN or GOTO return at once with the flag kept for the caller.
 */
using bsn.GoldParser.Semantic;
using System.Collections.Generic ;

namespace Sputnik
{
    public sealed class Switch : Computable
    {
        public SputnikValue mySV ;
        public Case cases ;
        public Computable CMP ;
        public Default def ;

        [Rule("<Normal Stm> ::= ~Switch ~'(' <Expression> ~')' ~'{' <Case Stms> <Default Stm> ~'}'" )]
        public
        Switch ( Computable CMP, Case cases, Default def )
        {
            
          	mySV = new SputnikValue ( "" ) ;
          	this.cases = cases ;
          	this.CMP = CMP ;	
        	this.def = def ;
        }	
        
       public override ComputableType cType 
      	{  get { return ComputableType.GENERIC; } }
      	
    
       public override void Build( ref ReturnStruct RS, STACK mystack )
 	{
 		bool flagMatch = false ;
	  bool retBreak = false ;
	  bool atLeastOne = false ;
	  SputnikValue cmpSV = CMP.GetSV(mystack) ;
	  System.Collections.Generic.List<Case>.Enumerator iter = cases.caseList.GetEnumerator();
	  while ( iter.MoveNext()  )
	  {
	     Case CS = iter.Current;	     
	     // With value 2 and cases 1, 2, 3, case 1 is skipped, and cases 2 and 3 both run unless
	     // case 2 breaks.
	     if ( !flagMatch && cmpSV != CS.Condition.GetSV(mystack) )
		continue ;
	     atLeastOne = true ;
	     do
	     {
	  	RS.flag = ReturnFlag.NONE ;
	  	CS.stmList.Build( mystack, ref RS ) ;
		flagMatch = true ;
			// An exception stops the switch at once, leaving RS.flag as the body set it.
			if ( mystack.bExceptionTriggered )
	   			return ;
	  	     switch ( RS.flag )
	  	     {
			case ReturnFlag.RETURN:
			case ReturnFlag.GOTO: 
				 return;	
			case ReturnFlag.BREAK:
				retBreak = true ;
				flagMatch = false ;
				goto jmp ;	
			case ReturnFlag.CONTINUE:
				goto jmp ;
	 	     }
	     } while ( RS.flag == ReturnFlag.REDO ) ;

	     // CONTINUE ends fall-through without leaving the switch: flagMatch is cleared, so later
	     // cases are compared again.
	     jmp:
	     
	     if ( RS.flag == ReturnFlag.BREAK || RS.flag == ReturnFlag.CONTINUE
	         || RS.flag == ReturnFlag.REDO )
	     {
			flagMatch = false ;
			RS.flag = ReturnFlag.NONE ;
	     }
	      if ( retBreak )
		break ;

	  }
        // Default runs when no case matched, or when the last case fell through with flagMatch
        // still set.
        if ( ( !atLeastOne || flagMatch ) && def.stmList != null && def.stmList.declList.Count > 0 )
        {
          do
	     {
	  	RS.flag = ReturnFlag.NONE ;
	  	def.stmList.Build( mystack, ref RS ) ;
		flagMatch = true ;
			if ( mystack.bExceptionTriggered )
	   			return ;
        		switch ( RS.flag )
	    	{
			case ReturnFlag.RETURN:
			case ReturnFlag.GOTO: 
				 return;	
			case ReturnFlag.BREAK:
				retBreak = true ;
	      			break ;
        		}
	     } while ( RS.flag == ReturnFlag.REDO ) ;
	     
	if ( RS.flag == ReturnFlag.BREAK || RS.flag == ReturnFlag.CONTINUE
	     || RS.flag == ReturnFlag.REDO )
	{
		flagMatch = false ;
		RS.flag = ReturnFlag.NONE ;
	}
        }
	  
 	}
 	
 	public
        override void 
	FreeMEM()
	{
		mySV.ReInit() ;
	}
 
      	/// <summary>
      	/// As an expression the switch always yields "", since mySV is cleared before it is
      	/// returned.
      	/// </summary>
      	public override SputnikValue GetSV( STACK mystack )
	{
		mySV.value = "" ;
		return mySV ;
	}
	  
    
    }
    

    
}
