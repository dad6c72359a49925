/*
 * Runs a statement that is a list of expressions ended by a semicolon. The constructor parses the
 * expression token once into a list of Computables. Build passes that list with the caller's
 * return struct to the stack's ExecuteDECLS, and GetSV runs the same work through a private return
 * struct.
 */
using System.Collections.Generic;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
  public sealed class Exprs : Computable
  {
    #region Variables
    public SputnikValue mySV;
    
    public List< Computable > Params;
    public ReturnStruct myRS;
    #endregion

    #region Constructor
    [RuleAttribute("<Normal Stm> ::= <Expressions> ~';'")]
    public Exprs ( XToken exprs )
    {
      this.mySV = new SputnikValue( "" );
      
      // Parsing happens once, at construction; every later Build reuses this list.
      this.Params = ExpParser.Parse( exprs );
      
      this.myRS = new ReturnStruct();
      this.myRS.flag = ReturnFlag.NONE;
      this.myRS.label = "";
      this.myRS.sv = new SputnikValue();
    }
    #endregion

    #region Computable's Implementation

    #region Properties
    public override ComputableType cType { get { return ComputableType.GENERIC; } }
    #endregion

    #region Functions
    public override void Build ( ref ReturnStruct RS, STACK mystack )
    {
      mystack.ExecuteDECLS( ref RS, this.Params );
    }

    /// <summary>
    /// Flag and label go back to their constructor values, so a later run starts from the same
    /// state.
    /// </summary>
    public override void FreeMEM()
    {
      mySV.Set("");
      mySV.Free();
      myRS.sv.Free();
      myRS.flag = ReturnFlag.NONE;
      myRS.label = "";
    }
    
    /// <summary>
    /// The result goes into the private myRS and is not passed on; callers get mySV instead.
    /// </summary>
    public override SputnikValue GetSV( STACK mystack )
    {
      this.Build( ref this.myRS, mystack );
      
      return this.mySV;
    }
    #endregion
    #endregion
  }
}
