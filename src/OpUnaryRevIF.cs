/*
 * Evaluates the trailing conditional form, '<value> If (cond)' or '<value> Unless (cond)'. The
 * condition is evaluated first. The left-hand node is evaluated only when the condition's truth
 * matches the keyword; otherwise the node gives the number 0.
 */
using System;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

using Singletons;

namespace Sputnik
{
  public sealed class OpUnaryRevIF : Computable
  {
    #region Variables
    private readonly Computable expr;
    private readonly Computable computable;

    private SputnikValue mySV;
    public bool IsIf;
    #endregion

    [ RuleAttribute( "<Op Unary> ::= <Op Pointer> Unless ~'(' <Expression> ~')'" )]
    [ RuleAttribute( "<Op Unary> ::= <Op Pointer> If ~'(' <Expression> ~')'" )]
    public OpUnaryRevIF ( Computable computable, XTerm TYPE, Computable expr )
    {
      this.computable = computable;
      this.expr = expr;
      this.mySV = new SputnikValue( 1 );
      
      // The keyword is lowercased and compared with a pooled string; a match sets IsIf, and any
      // other keyword clears it.
      if ( TYPE.value.ToLower() == StringPool.ReadString( 48621 ) )
      {
        this.IsIf = true;
      }
      else
      {
        this.IsIf = false;
      }
    }
    
    #region Computable's Implementation
    #region Properties
    public override ComputableType cType { get { return ComputableType.GENERIC; } }
    #endregion
    
    #region Functions
    public override void Build ( ref ReturnStruct RS, STACK mystack )
    {
      RS.sv.Copy( this.GetSV( mystack ) );
    }

    public override void FreeMEM()
    {
      this.mySV.Free();
    }

    public override SputnikValue GetSV ( STACK mystack )
    {
      // The condition is evaluated first, so the left side runs only in the case that is chosen.
      bool bEXPR = this.expr.GetSV( mystack ).Bool();
      
      // With IsIf set, a true condition selects the value; with it clear, a false one does.
      if (( this.IsIf && ( bEXPR == true ))
      ||  (!this.IsIf && ( bEXPR == false ))
      )
      {
        return this.computable.GetSV( mystack );
      }
      else
      {
        // In the skipped case the result is always 0, whatever the constructor stored in mySV.
        this.mySV.Set( 0 );
        return this.mySV;
      }
    }
    #endregion
    #endregion
  }
}
