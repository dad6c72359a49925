/*
 * Represents one case arm of a case statement, holding its condition expression and statement
 * list, with all arms of one statement sharing a single list. Evaluating an arm yields its reused
 * mySV after resetting it with an empty string.
 */
using System.Collections.Generic;

namespace Sputnik {
    // Symbol: Case Stms
    // Constructors: 1
    public sealed class Case : Computable {
     public SputnikValue mySV;
     public Computable Condition;
     public StmList stmList;
     public List<Case> caseList;

      [bsn.GoldParser.Semantic.RuleAttribute("<Case Stms> ::= ~Case <Expression> ~':' <Stm List> <Case Stms>")]
      [bsn.GoldParser.Semantic.RuleAttribute("<Case Stms> ::= ")]
      public Case( Computable condition,StmList stmList,Case otherCase)
      {
         this.mySV=new SputnikValue("");
         this.Condition=condition;
         this.stmList=stmList;
         if(caseList==null)
            caseList=new List<Case>();

         if(otherCase!=null)
         {
            // caseList is always null on entry, so each arm starts with its own list. The grammar
            // is right-recursive, so for Case A then Case B, B is built first and A is inserted at
            // index 0 of B's list and then adopts it, giving [A, B] in source order.
            otherCase.caseList.Insert(0,this);
            caseList=otherCase.caseList;
         }
      }

      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }

      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }

      public override void FreeMEM(){
      }

      public override SputnikValue GetSV(STACK mystack){
       SkAP.resetCB(mySV,"");
       return mySV;
      }

    }

} // namespace Sputnik
