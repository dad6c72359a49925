/*
 * Two parse nodes for static class members. ClassStaticFunction wraps a function declared with the
 * Static keyword in a class body, and as a value it gives only an empty string. ClassStaticCall
 * finds a class by name and the named function in that class's static function list. It runs the
 * function through a Call on the class's own static stack, with the class pushed for the length of
 * the call. Any exception raised there is copied to the caller's stack, and the static stack is
 * then cleared.
 */
using System;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
  public sealed class ClassStaticFunction : Computable
  {
    #region Variables
    /// <summary>
    /// Value buffer that GetSV resets to the empty string and returns, so each call hands back this
    /// same object.
    /// </summary>
    public SputnikValue mySV;
    
    /// <summary>
    /// The function node built from the &lt;Func Decl&gt; part of the rule, kept as given.
    /// </summary>
    public Function myFunc;
    #endregion

    #region Constructor
    [RuleAttribute("<ClassDecl> ::= ~Static <Func Decl>")]
    public ClassStaticFunction ( Function myFunc )
    {
      this.mySV = new SputnikValue( "" );
    
      this.myFunc = myFunc;
    }
    #endregion

    #region Computable's Implementation

    #region Properties
    /// <summary>
    /// Reports STATICFUNCTION, while the other nodes in these files report GENERIC.
    /// </summary>
    public override ComputableType cType { get { return ComputableType.STATICFUNCTION; } }
    #endregion

    #region Functions
    public override void Build(ref ReturnStruct RS, STACK mystack)
    {
      RS.sv.Copy( this.GetSV( mystack ) );
    }

    public override void FreeMEM()
    {
      this.mySV.Free();
    }

    /// <summary>
    /// Gives no value of its own: the result is always the empty string, whatever the stack holds.
    /// </summary>
    public override SputnikValue GetSV( STACK mystack )
    {
      this.mySV.Set( "" );
      return this.mySV;
    }
    #endregion
    #endregion
  }

  /// <summary>
  /// "Class::function(args)": runs a static function of a declared class on the class's static
  /// stack and gives its value.
  /// </summary>
  public sealed class ClassStaticCall : Computable
  {
    public SputnikValue mySV;
    public Identifier ClassID;
    public Call myCall;
    /// <summary>
    /// Return slot reused on every evaluation; GetSV frees its value before each run and returns
    /// that value object itself.
    /// </summary>
    public ReturnStruct myRS;

    [RuleAttribute("<Value> ::= Identifier ~'::' Identifier ~'(' <Expressions> ~')'")]
    [RuleAttribute("<Value> ::= Identifier ~'::' Identifier ~'(' ')'")]
    public ClassStaticCall ( Identifier ClassID, Identifier ID, XToken Pars )
    {
      this.mySV = new SputnikValue( "" );
      this.ClassID = ClassID;
      // The Call keeps the function name and argument token; GetSV decides on each evaluation
      // which Function it runs.
      this.myCall = new Call( ID, Pars );
      this.myRS = new ReturnStruct();
      this.myRS.flag = ReturnFlag.NONE;
      this.myRS.label = "";
      this.myRS.sv = new SputnikValue( "" );
    }

    public override ComputableType cType { get { return ComputableType.GENERIC; } }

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
      // A missing class raises CLASS_NOT_FOUND on the caller's stack, and mySV is returned so
      // evaluation can go on.
      Class myClass = mystack.myInterp.classList.Find( this.ClassID.ToLower() );
      if ( null == myClass )
      {
        mystack.ThrowException( STACKErrors.CLASS_NOT_FOUND, "Class " + this.ClassID.ID + " could not be found." );
        return this.mySV;
      }
      // Only the class's static function list is searched, so a function in no other list can be
      // reached through Class::name.
      Function myFunc = myClass.staticfList.Find( this.myCall.Name );
      if ( null == myFunc )
      {
        mystack.ThrowException( STACKErrors.FUNCTION_NOT_FOUND, "Function " + this.myCall.Name + " in Class " + myClass.ID + " could not be found." );
        return this.mySV;
      }
      this.myRS.sv.Free();
      // The Call is pointed at the Function just found, so what it runs depends on the class and
      // name resolved here.
      this.myCall.useClassFunction = true;
      this.myCall.classFunction = myFunc;
      // PushClass and PopClass surround the Build, so the class sits on its static stack only
      // while its function runs.
      myClass.myStaticStack.PushClass( myClass );
      // Build gets both the caller's stack and the class's static stack.
      this.myCall.Build( ref this.myRS, mystack, myClass.myStaticStack );
      myClass.myStaticStack.PopClass();
      // An error of the static function goes on to the caller's stack, and the static stack is
      // left clear for the next call.
      if ( myClass.myStaticStack.bExceptionTriggered )
      {
        mystack.CopyException( myClass.myStaticStack );
        myClass.myStaticStack.exceptionClear();
      }
      return this.myRS.sv;
    }
  }
}
