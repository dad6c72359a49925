/*
 * Evaluates indexing, 'x[expr]'. A non-empty string with a numeric index gives the single
 * character at that position, or the empty string when the index is out of range. Otherwise the
 * left value is used as an array: its list is found, or created by SVArray, and the element is
 * read by integer or string key. A missing element is first stored, then read back. The public
 * parent fields keep the list and key of the latest access.
 */
using System;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
  public sealed class OpPointerARRAY : Computable
  {
    #region Variables
    private SputnikValue mySV;
    private Computable Value;
    private Computable Expr;
    
    /// <summary>
    /// Set by GetSV on each array access: the list used, whether the key was numeric, and the
    /// integer or string key.
    /// </summary>
    public SVList parentList;
    public bool parentIsNumeric;
    public int parentInt;
    public string parentString;
    #endregion

    #region Constructor
    [RuleAttribute("<Op Pointer> ::= <Op Pointer> ~'[' <Expression> ~']'")]
    public OpPointerARRAY(Computable Value, Computable Expr)
    {
      this.mySV = new SputnikValue( "" );
      this.Value = Value;
      this.Expr = Expr;
      
      this.parentList = null;
      this.parentIsNumeric = false;
      this.parentInt = 0;
      this.parentString = "";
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

    public override void FreeMEM()
    {
      this.mySV.Free();
    }
      
    public override SputnikValue GetSV( STACK mystack )
    {
      SputnikValue value = this.Value.GetSV( mystack );
      SputnikValue expression = this.Expr.GetSV( mystack );
      
      // The numeric test is made once and chooses both between the string and array paths and
      // between integer and string keys.
      bool bNumeric = expression.IsNumeric();
      // Quick Handler when dealing with STRINGS
      if( value.getSVType() == SVType.STRING )
      {
        var theString = value.String();
        // If the STRING is valid, and the index is a numeric value
        if(( theString.Length > 0 )
        && ( bNumeric == true )
        )
        {
          if ( value.getSVType() != SVType.ARRAY
            && value.getSVType() != SVType.OBJECT
            && value.getSVType() != SVType.ERROR
          )
          {
            // For example, "abc"[1] gives "b", while "abc"[3] or "abc"[-1] gives "".
            int iSTR = (int)expression;
            if ( iSTR >= 0 && iSTR < theString.Length )
            {
              this.mySV.Set( theString[ iSTR ].ToString() );
            }
            else
            {
              this.mySV.Set( "" );
            }
            return this.mySV;
          }
        }
      }
      
      // If we failed, just clear the SV for now
      this.mySV.Set("");
      
      // A value with no list gets one from SVArray.Create, and the lookup is then repeated.
      SVList array = SVArray.SearchOrig( value );
      this.parentList = array;
      if( null == array )
      {
        SVArray.Create( value );
        array = SVArray.SearchOrig( value );
        this.parentList = array;
      }
      
      if ( bNumeric == true )
      {
        this.parentIsNumeric = true;
        int idx = (int)expression;
        SputnikValue sv = SVArray.Get( array, idx );
        
        if ( null == sv )
        {
          // A missing element is stored as 1 or 0, from mySV.Bool() of the empty string just set,
          // and then read back.
          SVArray.Set( array, idx, ( this.mySV.Bool() == true )? 1 : 0 );
          sv = SVArray.Get( array, idx );
          // If the element still can't be read, the empty mySV is returned and parentInt keeps its
          // earlier value.
          if ( null == sv )
          {
            return this.mySV;
          }
        }
        parentInt = idx;
        value = sv;
      }
      else
      {
        this.parentIsNumeric = false;
        // A non-numeric key uses its string form, so a["x"] reads the element stored under "x".
        string keyStr = expression.String();
        this.parentString = keyStr;
        SputnikValue sv = SVArray.Get( array, keyStr );
        
        if ( null == sv )
        {
          SVArray.Set( array, keyStr, ( this.mySV.Bool() == true )? 1 : 0 );
          sv = SVArray.Get( array, keyStr );
          if ( null == sv )
          {
            return this.mySV;
          }
        }
        value = sv;
      }

      // value now holds the element that was found or just created, not the left operand.
      return value;
    }
    #endregion
    #endregion
  }
}
