/*
 * Evaluates the '->' operator. The left side must evaluate to an object value of class kind whose
 * Class is present and not disposed; the right side is then resolved against that object's own
 * stack. A Call on the right runs the matching instance function with the class pushed on the
 * object's stack. Scope, value and other nodes are read from the object's stack, not the caller's.
 * Each failed case raises an error on the caller's stack.
 */
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

using Singletons;

namespace Sputnik
{
  public sealed class OpPointer : Computable
  {
    #region Variables
    public SputnikValue mySV;
    
    public Computable fVar; //FroM Variable
    public Computable pVar; //Pointed Variable
    /// <summary>
    /// Return slot reused by instance calls; its value is freed before each call and returned
    /// directly.
    /// </summary>
    public ReturnStruct myRS;
    #endregion

    #region Constructor
    [RuleAttribute("<Op Pointer> ::= <Op Pointer> ~'->' <Value>")]
    public OpPointer(Computable fVar, Computable pVar)
    {
      this.mySV = new SputnikValue( "" );
      this.fVar = fVar;
      this.pVar = pVar;
      
      this.myRS = new ReturnStruct();
      this.myRS.flag = ReturnFlag.NONE;
      this.myRS.label = "";
      this.myRS.sv = new SputnikValue( "" );
    }
    #endregion
    
    #region Computable's Implementation

    #region Properties
    public override ComputableType cType { get { return ComputableType.GENERIC; } }
    #endregion
    
    #region Functions
    public override void Build ( ref ReturnStruct RS, STACK mystack )
    {
      RS.sv.Copy( this.GetSV( mystack ) );
    }
    
    public override void FreeMEM ()
    {
      this.mySV.Free();
      this.myRS.sv.Free();
    }
    
    public override SputnikValue GetSV ( STACK mystack )
    {
      // The left operand is evaluated first, on the caller's stack, to find the object.
      SputnikValue fSV = this.fVar.GetSV( mystack );
      if( fSV.getSVType() == SVType.OBJECT )
      {
        SVObject fSV_CLS = fSV.GetObject();
        if( fSV_CLS.Type == SVObjType.CLASS )
        {
          Class myClass = fSV_CLS.Get();
          if( null != myClass && false == myClass.bDisposed )
          {
            if( this.pVar is Call )
            {
              Call myCall = ( Call )this.pVar;
              // Instance functions are searched first; a static function reached this way only
              // produces an error.
              Function myFunc = myClass.fList.Find( myCall.Name );
              
              if( null != myFunc ) //Found as a Function
              {
                this.myRS.sv.Free();
                myCall.useClassFunction = true;
                myCall.classFunction = myFunc;
                // The class is pushed on its own stack only for the length of the call, as in
                // ClassStaticCall.
                myClass.myStack.PushClass( myClass );
                ( ( Call )this.pVar ).Build( ref myRS, mystack, myClass.myStack );
                myClass.myStack.PopClass();
                // An error raised while the instance function ran is copied to the caller's stack.
                if( true == myClass.myStack.bExceptionTriggered )
                {
                  mystack.CopyException( myClass.myStack );
                }
                return myRS.sv;
              }
              
              // A name found only among static functions gets its own message, pointing away from
              // '->' for that function.
              Function myPFunc = myClass.staticfList.Find( myCall.Name );
              if ( null != myPFunc ) //Found as a Static Function
              {
                mystack.ERROR( STACKErrors.FUNCTION_NOT_FOUND, StringPool.ReadString( 9781 ) + myClass.ID + StringPool.ReadString( 38496 ) + myCall.Name + StringPool.ReadString( 55097 ) );
                return myRS.sv;
              }
              
              // The name is in neither function list of the class.
              mystack.ERROR( STACKErrors.FUNCTION_NOT_FOUND, StringPool.ReadString( 55188 ) + myCall.Name + StringPool.ReadString( 44102 ) + myClass.ID + StringPool.ReadString( 55209 ) );
              return this.mySV;
            }
            else if( this.pVar is SVScope )
            {
              SVScope myScope = ( SVScope )this.pVar;
              
              // The scope is resolved on the object's stack, so the name is looked up among that
              // object's values.
              SputnikValue newK = myScope.Get( myClass.myStack );
              
              // A null result falls through to the shared OBJECT_NULL error at the end.
              if( null != newK )
              {
                return newK;
              }
            }
            else if( this.pVar is SVValue )
            {
              SVValue myScope = ( SVValue )this.pVar;
              
              SputnikValue newK = myScope.Get( myClass.myStack );
              
              if( null != newK )
              {
                return newK;
              }
            }
            else
            {
              // Any other right-hand node is evaluated on the object's stack as well.
              SputnikValue sv = pVar.GetSV( myClass.myStack );
              
              if( null != sv )
              {
                return sv;
              }
            }
          }
        }
      }
      // Reached when the left side is not a live class object, or when the right side gave null.
      mystack.ERROR( STACKErrors.OBJECT_NULL, StringPool.ReadString( 55240 ) );
      return this.mySV;
    }
    #endregion
    #endregion
  }
}
