/*
 * Assignment operator terminals for '=' and its compound forms. Each class reports ReturnCORE as
 * true and changes core in place inside Calculate. Plain '=' always calls core.EQ with
 * SymEQType.EQ. Each compound form first asks EXTERN.isClassTypeSpecific whether core needs
 * class-specific handling for its OperatorType. If it does, core and var go to
 * EXTERN.performClassSpecificOperators; if not, core.EQ is applied with the matching SymEQType.
 */
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;


namespace Sputnik
{
  /// <summary>
  /// The terminal attribute ties this class to the "=" token of the grammar.
  /// </summary>
  [TerminalAttribute("=")]
  public sealed class OpAssignEQ : Operator
  {
    public OpAssignEQ() { }
    
    /// <summary>
    /// True for every operator in this file; each one writes its result into core.
    /// </summary>
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // Plain assignment has no class check and always goes straight to core.EQ.
      core.EQ( var, SymEQType.EQ );
    }
  }

  [TerminalAttribute("+=")]
  public sealed class OpAssignPlusEQ : Operator
  {
    public OpAssignPlusEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // The class check comes first; when it passes, core.EQ is skipped and the handler alone
      // applies '+='.
      if(EXTERN.isClassTypeSpecific(OperatorType.PlusEQ, core, mystack))
      {
        // Whatever the handler returns is not stored here, so any change must already be in core.
        EXTERN.performClassSpecificOperators(OperatorType.PlusEQ, core, var, mystack);
      }
      else
      {
        // Without a class handler, '+=' is left to core.EQ in PlusEQ mode, with var as the right
        // operand.
        core.EQ( var, SymEQType.PlusEQ );
      }
    }
  }

  [TerminalAttribute("-=")]
  public sealed class OpAssignMinusEQ : Operator
  {
    public OpAssignMinusEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // Same check-then-fallback order as '+=', using the MinusEQ operator type.
      if(EXTERN.isClassTypeSpecific(OperatorType.MinusEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.MinusEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.MinusEQ );
      }
    }
  }

  [TerminalAttribute("/=")]
  public sealed class OpAssignDivideEQ : Operator
  {
    public OpAssignDivideEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // A class handler, if present, takes '/=' in place of the built-in DivideEQ.
      if(EXTERN.isClassTypeSpecific(OperatorType.DivideEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.DivideEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.DivideEQ );
      }
    }
  }

  [TerminalAttribute("*=")]
  public sealed class OpAssignMultiplyEQ : Operator
  {
    public OpAssignMultiplyEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // The class check decides whether '*=' goes to the handler or to core.EQ in MultiplyEQ mode.
      if(EXTERN.isClassTypeSpecific(OperatorType.MultiplyEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.MultiplyEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.MultiplyEQ );
      }
    }
  }

  [TerminalAttribute("**=")]
  public sealed class OpAssignExponentsEQ : Operator
  {
    public OpAssignExponentsEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '**=' follows the same two-way choice, with the ExponentsEQ type on both sides.
      if(EXTERN.isClassTypeSpecific(OperatorType.ExponentsEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.ExponentsEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.ExponentsEQ );
      }
    }
  }

  [TerminalAttribute("%=")]
  public sealed class OpAssignModulusEQ : Operator
  {
    public OpAssignModulusEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    /// <summary>
    /// For modulus and the bitwise and shift forms, the class handler's result is stored in core
    /// by the handler call itself.
    /// </summary>
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // The class check takes OperatorType.ModulusEQ; the fallback takes SymEQType.ModulusEQ.
      if(EXTERN.isClassTypeSpecific(OperatorType.ModulusEQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.ModulusEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.ModulusEQ );
      }
    }
  }

  [TerminalAttribute("&=")]
  public sealed class OpAssignBitwiseANDEQ : Operator
  {
    public OpAssignBitwiseANDEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '&=' takes the class handler when one applies, and otherwise the built-in BitwiseANDEQ
      // form.
      if(EXTERN.isClassTypeSpecific(OperatorType.BitwiseANDEQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.BitwiseANDEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.BitwiseANDEQ );
      }
    }
  }

  [TerminalAttribute("|=")]
  public sealed class OpAssignBitwiseOREQ : Operator
  {
    public OpAssignBitwiseOREQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '|=' uses the same order: the class check first, then core.EQ in BitwiseOREQ mode.
      if(EXTERN.isClassTypeSpecific(OperatorType.BitwiseOREQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.BitwiseOREQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.BitwiseOREQ );
      }
    }
  }

  [TerminalAttribute("^=")]
  public sealed class OpAssignBitwiseExclusiveOREQ : Operator
  {
    public OpAssignBitwiseExclusiveOREQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '^=' sends BitwiseExclusiveOREQ to the handler, or to core.EQ when no class handler
      // applies.
      if(EXTERN.isClassTypeSpecific(OperatorType.BitwiseExclusiveOREQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.BitwiseExclusiveOREQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.BitwiseExclusiveOREQ );
      }
    }
  }

  [TerminalAttribute(".=")]
  public sealed class OpAssignAppendEQ : Operator
  {
    public OpAssignAppendEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '.=' takes the class handler when one applies, and otherwise core.EQ in AppendEQ mode.
      if(EXTERN.isClassTypeSpecific(OperatorType.AppendEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.AppendEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.AppendEQ );
      }
    }
  }

  [TerminalAttribute("..=")]
  public sealed class OpAssignAppendBackEQ : Operator
  {
    public OpAssignAppendBackEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '..=' follows the same pattern, with AppendBackEQ in place of AppendEQ.
      if(EXTERN.isClassTypeSpecific(OperatorType.AppendBackEQ, core, mystack))
      {
        EXTERN.performClassSpecificOperators(OperatorType.AppendBackEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.AppendBackEQ );
      }
    }
  }

  [TerminalAttribute(">>=")]
  public sealed class OpAssignBitwiseShiftRIGHTEQ : Operator
  {
    public OpAssignBitwiseShiftRIGHTEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '>>=' is checked for a class handler before the built-in BitwiseShiftRIGHTEQ is used.
      if(EXTERN.isClassTypeSpecific(OperatorType.BitwiseShiftRIGHTEQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.BitwiseShiftRIGHTEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.BitwiseShiftRIGHTEQ );
      }
    }
  }

  [TerminalAttribute("<<=")]
  public sealed class OpAssignBitwiseShiftLEFTEQ : Operator
  {
    public OpAssignBitwiseShiftLEFTEQ () { }
    
    public override bool ReturnCORE { get { return true; } }
    
    public override void Calculate ( ref SputnikValue core, SputnikValue var, STACK mystack )
    {
      // '<<=' is the last compound form and follows the same two-way choice, with
      // BitwiseShiftLEFTEQ.
      if(EXTERN.isClassTypeSpecific(OperatorType.BitwiseShiftLEFTEQ, core, mystack))
      {
        SputnikValue sv = EXTERN.performClassSpecificOperators(OperatorType.BitwiseShiftLEFTEQ, core, var, mystack);
      }
      else
      {
        core.EQ( var, SymEQType.BitwiseShiftLEFTEQ );
      }
    }
  }
}
