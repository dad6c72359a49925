using System;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
  /// <summary>
  /// A static member of a class declaration; the STATICFUNCTION type lets the class builder
  /// register myFunc in the static list.
  /// </summary>
  public sealed class ClassStaticFunction : Computable
  {
    #region Variables
    public SputnikValue mySV;
    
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
    /// Evaluating the declaration itself does nothing and yields an empty string; the function runs
    /// only when called.
    /// </summary>
    public override SputnikValue GetSV( STACK mystack )
    {
      this.mySV.Set( "" );
      return this.mySV;
    }
    #endregion
    #endregion
  }
}
