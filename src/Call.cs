/*
 * Evaluates a call of a named function with optional arguments. Build resolves the target in
 * order: a preset class function, a built-in COREFunction found at construction, a method of the
 * current "this" class object, then a function from the interpreter's list, and raises
 * FUNCTION_NOT_FOUND when none is found. CallFunction evaluates the arguments into a "sys" array
 * in a new block scope, binds the declared parameters by position and runs the body in a function
 * scope.
 */
using System;
using System.Collections.Generic ;
using bsn.GoldParser.Semantic;


namespace Sputnik

{
    public
     sealed class Call : Computable
     {
	/// <summary>
	/// Set only by the parsing constructor; when non-null, Build calls this built-in and never
	/// looks for a script function.
	/// </summary>
	public COREFunction myCORE ;
	public List<Computable> Params;
	public string Name ;
	public ReturnStruct RS ;
	/// <summary>
	/// Build, GetSV and CallFunction lock it in nested fashion; C# locks are re-entrant, so one
	/// thread does not block itself.
	/// </summary>
	private readonly object myLock = new object() ;
  	public Function myFUNC ;
	public Function classFunction ;
	/// <summary>
	/// When true, Build calls classFunction directly and skips every lookup.
	/// </summary>
	public bool useClassFunction = false ;
	/// <summary>
	/// Passed by ref to each built-in call, so the built-in can replace it and the value stays with
	/// this call site.
	/// </summary>
	public object myObject = new object () ;
	
	/// <summary>
	/// ExpParser turns the argument token into Params; RS starts with no flag, an empty label and
	/// an empty value.
	/// </summary>
	[Rule("<Value> ::= Identifier ~'(' <Expressions> ~')'")]
	[Rule("<Value> ::= Identifier ~'(' ')'")]      
      public Call( Identifier ID, XToken Pars )
      	  {
      	  	Name = ID.ID ;
      	  	myCORE = COREFunction.all.Find ( Name ) ;
		this.Params = ExpParser.Parse ( Pars ) ;
		RS = new ReturnStruct () ;
		useClassFunction = false ;
		classFunction = null ;
		RS.label = "" ;
		RS.flag = ReturnFlag.NONE ;
		RS.sv = new SputnikValue ( "" ) ;
      	  }
     
      	/// <summary>
      	/// Name only: myCORE and Params stay null, so Build goes straight to script functions.
      	/// </summary>
      	public Call( Identifier ID  )
      	{
      		Name = ID.ID ;
		RS = new ReturnStruct () ;
		useClassFunction = false ;
		classFunction = null ;
		RS.label = "" ;
		RS.flag = ReturnFlag.NONE ;
		RS.sv = new SputnikValue ( "" ) ;
      	}
     
      	public override ComputableType cType 
      	{  get { return ComputableType.GENERIC; } }
      	
      	
      	 	
    	/// <summary>
    	/// Arguments are evaluated on parmStack while the function runs on mystack; a RETURN left
    	/// by the callee is reset to NONE, so it ends only the called function.
    	/// </summary>
    	public
    	void Build( ref ReturnStruct RS, STACK parmStack, STACK mystack  )
	 {
             
            		
		lock ( myLock )
		{ 
		
		
        	
		// check for class variable 
		if ( useClassFunction )
		{
			CallFunction ( classFunction, ref RS, parmStack,  mystack ) ;
			if ( RS.flag == ReturnFlag.RETURN )
				RS.flag = ReturnFlag.NONE ;
			return ;
		}
	 
		if ( myCORE != null )
		{  
			myCORE.Call ( ref myObject, ref RS, this.Params, parmStack, mystack ) ;
			if ( RS.flag == ReturnFlag.RETURN )
				RS.flag = ReturnFlag.NONE ;
			return ;
		}
	
		// Looked up first, so that a "this" class lacking the method can still fall back to the
		// global function.
		Function F = mystack.myInterp.fList.Find ( Name )  ;
		if ( mystack.bUseStackVariables )
		{
			// Inside a method, a live (not disposed) class instance held in "this" is searched
			// first, and its method runs on the class's own myStack.
			SputnikValue myObj = VariableTable.GetSV ( VarScope.ANY, "this", mystack ) ;
			if ( myObj != null && myObj.type == SVType.OBJECT )
                 	{
				if ( myObj.value.obj.obType == SVObjType.CLASS )  
                     		{
                      			Class myClass = myObj.value.obj.ToClass() ;
					if ( myClass != null && !myClass.bDisposed )
	                     		{
		                     	       myFUNC = myClass.fList.Find ( Name )  ;
		   			       if ( myFUNC != null )
		   			       {
		                     		       CallFunction ( myFUNC, ref RS, parmStack, myClass.myStack ) ;
						       if ( RS.flag == ReturnFlag.RETURN )
							RS.flag = ReturnFlag.NONE ;
						       return ;
		   		     	       }
		   		     	       else
								if ( F == null )
								{
					    				 // Reported only when neither the class nor the
					    				 // interpreter knows the name.
					    				 mystack.CREATE_ERROR ( STACKErrors.FUNCTION_NOT_FOUND, "Function " + Name + " in Class " + myClass.ID.ID + " could not be found." ) ;
					    				 return ;
								}
			
                     		     	}
                     		}
                    	}
		}
                myFUNC = F  ;	
                    	
		if ( myFUNC == null )
		{
                	mystack.CREATE_ERROR ( STACKErrors.FUNCTION_NOT_FOUND, "Function " + Name + " could not be found." ) ;   
                	return ;
                }
                
                CallFunction ( myFUNC, ref RS, parmStack, mystack ) ;
		if ( RS.flag == ReturnFlag.RETURN )
			RS.flag = ReturnFlag.NONE ;
          
          	}
    	}
    
    
        public
        override
        void
	Build ( ref ReturnStruct RS,  STACK mystack )
	{
	        // Arguments and body use the same stack.
	        Build ( ref RS, mystack, mystack ) ;
	}
	
	public
        override 
	void 
	FreeMEM()
	{
		// Resets the value kept in RS between uses.
		RS.sv.ReInit() ;
	}	
    
    	
    	
    	/// <summary>
    	/// Clears RS.sv's value first, so a call that sets nothing yields "", then returns RS.sv as
    	/// the call left it.
    	/// </summary>
    	public
    	override
    	 SputnikValue 
    	 GetSV( STACK mystack )
      	  {
      	  			
		SputnikValue retSV ;
		lock ( myLock )
		{   
		RS.sv.value = "" ;
        	this.Build( ref RS, mystack ) ;
        	
        	retSV = RS.sv ;
        	}
        	return retSV ;
      	   }

	/// <summary>
	/// Arguments are evaluated in order on parmStack and kept in the local array "sys"; each
	/// declared parameter then takes the argument at its position, and extra arguments stay only in
	/// sys.
	/// </summary>
	public
	void CallFunction ( Function F, ref ReturnStruct RS, STACK parmStack, STACK mystack )
	{
	    lock ( myLock )
            { 
                		
        	// This block scope holds sys and the parameters; the final Pop with ORIG closes it,
        	// and ORIG also gathers the name of each by-reference parameter.
        	VariableTable.Push ( ScopeType.BLOCK, mystack ) ;
        	List<string> ORIG = new List<string>() ;
        	SputnikValue sysvar = new SputnikValue ( "" ) ;
        	ORIG.Add ( "sys" ) ;
		VariableTable.SetSVLocal ( "sys", sysvar, SymEQType.EQ, mystack ) ;
        	
		SputnikValue OBJECT_NAMES ;
		
		OBJECT_NAMES = VariableTable.GetSV ( VarScope.ANY, "sys" , mystack ) ;
		OBJECT_NAMES.SetValueArray () ;
		
		for ( int i = 0 ; i < Params.Count ; i++ )
		{
			SputnikValue who = Params[i].GetSV( parmStack ) ;
			OBJECT_NAMES.LIST.Add ( who ) ;
		}
		
		if ( F.PARAMS.Count > 0 )
		{
			int i = 0 ;
			// A wrong object type or a missing required argument creates a stack error and breaks
			// the loop, leaving later parameters unbound.
			foreach ( Computable parm in F.PARAMS )
			{
				if ( parm is ParamOBJECT )
				{
					ParamOBJECT obj = ( ParamOBJECT ) parm ;
					if ( i < Params.Count )
					{
						SputnikValue val = OBJECT_NAMES.LIST[i]  ;
						
					     if ( val.type == SVType.OBJECT )
					     {
					     
					     	// A typed parameter matches when the argument's object kind equals the
					     	// declared type, or, for a class, when its name or any name in
					     	// INHERITED does: a parameter typed Shape accepts a Circle whose
					     	// INHERITED lists Shape.
					     	String type = obj.ID.ID ;
						String val_type = "" ;
						switch ( val.value.obj.obType )
						{
						    case SVObjType.BINARY:
	    			    		             val_type = "BINARY" ;
		    			    		     break ;
		    			    		     
						    case SVObjType.CLASS:
						                Class C = val.value.obj.ToClass() ;
						                val_type = C.ID.ID ;
						                // CHECK FOR INHERITANCE
						                if ( type != val_type )
						                {
		                         		   
		                         		                foreach ( string CI in C.INHERITED )
		                         		   		{
		          		       	     		    	if  ( type == CI )
		          		       	     		    	{
			          		         	     			  val_type = CI ;
			          		             			  break ;
			          		                    		 }
			          		             		}
		          		            	}
		           
		    			    	   break ;
		    			    	   
						    case SVObjType.FILE:
	    				    		     val_type = "FILE" ;
	    				    		     break ;
	    				    		  case SVObjType.ASSEMBLY:
	    				    		     val_type = "ASSEMBLY" ;
	    				    		     break ;
						    case SVObjType.SERVER:
	    				    		     val_type = "SERVER" ;
	    				    		     break ;
						    case SVObjType.CLIENT:
	    			    		             val_type = "CLIENT" ;
	    				    		     break ;
						    case SVObjType.DLLSTRUCT:
	    			    		             val_type = "DLLSTRUCT" ;
	    			    		             break ;
						    case SVObjType.METHOD:
	    			    		             val_type = "METHOD" ;
	    			    		             break ;
	    			    		    case SVObjType.MYSQL:
	    			    		             val_type = "MYSQL" ;
	    			    		             break ;
	    			    		    case SVObjType.MYSQLDATA:
	    			    		             val_type = "MYSQLDATA" ;
	    			    		             break ;
	    			    		    case SVObjType.GUIOBJECT:
	    			    		             val_type = "GUIOBJECT" ;
	    			    		             break ;
	    			    		    case SVObjType.SOCKET:
	    			    		             val_type = "SOCKET" ;
	    			    		             break ;
						}
 		                     	        	if ( type == val_type )
		                     		  	      SetLocalVariable ( VarScope.LOCAL, obj.theSV.value, val, mystack, SymEQType.EQ  ) ;
						else
						{
							mystack.CREATE_ERROR ( STACKErrors.FUNCTION_WRONG_PARAM_TYPE, "Function " + F.ID.ID + ": Wrong Parameter Type for param " + obj.ID.ID + "." ) ;
     		        	        		break ;
	     	                	        }
	    					 
						
						
					     }
					     else
					     { 
					     	mystack.CREATE_ERROR ( STACKErrors.FUNCTION_WRONG_PARAM_TYPE, "Function " + F.ID.ID + ": Wrong Parameter Type for param " + obj.ID.ID + "." ) ;
     		               		break ;
     		                	}
    					 }
    					 else
    					 {
     	                  		mystack.CREATE_ERROR ( STACKErrors.OBJECT_NULL, "Function " + F.ID.ID + ": Parameter is empty." ) ;
     	                   		break ;
     	                   	 }
    					
				}
				else
					if ( parm is ParamREF )
					{
						ParamREF obj = ( ParamREF ) parm ;
						if ( i < Params.Count )
						{
							// Bound with SetSVREF to the argument value itself rather than through
							// SetLocalVariable.
							ORIG.Add ( obj.theSV.value ) ;
							VariableTable.SetSVREF ( VarScope.LOCAL, obj.theSV.value, OBJECT_NAMES.LIST[i], mystack ) ;
							
						}
     		               		else
     		               		{
     		               	  		mystack.CREATE_ERROR ( STACKErrors.OBJECT_NULL, "Function " + F.ID.ID + ": Parameter is empty." ) ;
     		                   		break ;
     		                  	}
					}
    					else
    						if ( parm is ParamDEFAULT )
    						{
    							ParamDEFAULT obj = ( ParamDEFAULT ) parm ;
    							if ( i < Params.Count  )
    							{
    		                    				// Without an argument, the default expression is
    		                    				// evaluated on parmStack at call time.
    		                    				SetLocalVariable ( VarScope.LOCAL, obj.theSV.value, OBJECT_NAMES.LIST[i], mystack, SymEQType.EQ  ) ;
    							}
    		                    			else
    		                    			{	
    		                    				SetLocalVariable ( VarScope.LOCAL, obj.theSV.value, obj.expr.GetSV( parmStack ), mystack, SymEQType.EQ  ) ;
    		                    			}
    						}
    						else
    							if ( parm is SVValue )
    							{
    								SVValue obj = ( SVValue ) parm ;
    								if ( i < Params.Count  )
    								{
    		                    					// Plain parameters are required; a missing argument
    		                    					// is an OBJECT_NULL error.
    		                    					SetLocalVariable ( VarScope.LOCAL, obj.value, OBJECT_NAMES.LIST[i], mystack, SymEQType.EQ  ) ;
    								}
    		                    				else
    		                    				{
    		                    	  				mystack.CREATE_ERROR ( STACKErrors.OBJECT_NULL, "Function " + F.ID.ID + ": Parameter is empty." ) ;
     		                	   				break ;
     		                				}
    							}
    			i++ ;
		}
	      } 
               // A binding error that sets the exception flag skips the body, so only the block
               // scope is popped.
               if ( !mystack.bExceptionTriggered )
               {
                VariableTable.Push ( ScopeType.FUNCTION, mystack ) ;
		// A .NET exception passing out of the body takes the call's two scopes with it.
		try { F.CodeBlock.stmList.Build ( mystack, ref RS ) ; }
		catch { VariableTable.Pop ( mystack ) ; VariableTable.Pop ( ORIG, mystack ) ; throw ; }
		// The body's statements write their values into RS.sv; without a Return the value is "".
		if ( RS.flag != ReturnFlag.RETURN )
			RS.sv.value = "" ;
 		VariableTable.Pop ( mystack ) ;
	      } 
               VariableTable.Pop ( ORIG, mystack ) ;
        

  	  }  // end lock
	
	}
    
	
    }


}
