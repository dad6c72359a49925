/*
 * Defines parse-tree nodes that the grammar's rule and terminal attributes create: identifiers,
 * parameter lists and three parameter forms. Params chains parameters from right-recursive
 * reductions into one shared list. Each node's Build appends the result of its GetSV to RS.sv.
 * GetSV refreshes and returns the node's single mySV instance, so every call hands out the same
 * object.
 */
using System;
using System.Collections.Generic;

namespace Sputnik {

    // Symbol: Identifier
    // Constructors: 1
    [bsn.GoldParser.Semantic.TerminalAttribute("Identifier")]
    public sealed class Identifier : Computable {
     SputnikValue mySV;
     public string value;
      
      

      public Identifier( String value )
      {
          // The text is upper-cased once here, so ID, GetValue, ToString and the value field all
          // return the upper-case form.
          this.value = value.ToUpper();
          mySV = new SputnikValue(this.value);
      }
      
      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }
      
      public string ID { get { return value; } }
      /// <summary>
      /// ident and ToLower rebuild a lower-case copy on every call instead of storing one.
      /// </summary>
      public string ident { get { return value.ToLower(); } }
      public string getIDname() { return value; }
      public string ToLower() { return value.ToLower(); }
      public string ToUpper() { return value.ToUpper(); }
      public override string ToString() { return value; }
      public string GetValue(){
        return this.value;
      }
      
      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }
      
      public override void FreeMEM(){
      SkAP.resetCB(mySV,"");
      }
         /// <summary>
         /// mySV is reset to the identifier text on each call, so any change a caller made to the
         /// returned object is replaced before the next use.
         /// </summary>
         public override SputnikValue GetSV(STACK mystack){
      SkAP.resetCB(mySV, this.value);
       return mySV;
    }

    }

    // Symbol: Params
    // Constructors: 2
    public sealed class Params : Computable {
     public List<Computable> paramList;
     public SputnikValue mySV;

    
      [bsn.GoldParser.Semantic.RuleAttribute("<Params> ::= <Param> ~',' <Params>")]
      public Params( Computable param,Computable nextParam)
      {
         this.mySV=new SputnikValue("");
         if(paramList==null)
            paramList=new List<Computable>();
          
         
         if(param!=null)
         {
            // For a, b, c, the inner node for b, c is reduced first and holds [b, c]. This outer
            // node then inserts a at index 0 of that list and shares it, giving [a, b, c] in
            // source order.
            if(nextParam is Params)
            {
                //This is a bit confusing, but is needed for the parser to work properly
                //If the last item in the grammar is reached, this->paramlist is not intialized
                //and is not the parameter evaluated last in the sputnik statement.
                //Therefore the list is intialized.
                //Example: PLUS {0;1;0}, [TEST=50] LAST ITEM HERE;
                Params pm=(Params)nextParam;
                // A Params node made by the parameterless constructor already has a list, so this
                // branch only creates one when a node reached here without it.
                if(pm.paramList==null)
                   pm.paramList=new List<Computable>();
                pm.paramList.Insert(0,param);
                paramList=pm.paramList;
            }
            else
            {
             // When nextParam is a single parameter rather than a Params node, both go into this
             // node's list, nextParam first and then param ahead of it, so a, b becomes [a, b].
             paramList.Insert(0,nextParam);
             paramList.Insert(0,param);
            }
            
         }
      }
      
      /// <summary>
      /// Builds a Params node with an empty paramList and no parameters.
      /// </summary>
      public Params()
      {
        this.mySV=new SputnikValue("");
        if(paramList==null)
           paramList=new List<Computable>();
      }
      
      
      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }
      
      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }
      
      public override void FreeMEM(){
      skap.resetCB(mySV);
      }
      
      /// <summary>
      /// Returns mySV after resetting it with an empty string. The parameters in paramList are not
      /// evaluated here.
      /// </summary>
      public override SputnikValue GetSV(STACK mystack){
       SkAP.resetCB(mySV,"");
       return mySV;
      }
    

    }

    // Symbol: Param
    // Constructors: 1
    public sealed class ParamOBJECT : Computable {

     public SputnikValue mySV;
     public SVValue theSV;
     public Identifier ID;
     public SVObjType objType;

      /// <summary>
      /// Stores an identifier together with an SV value, matching input where an Identifier comes
      /// right before the SV.
      /// </summary>
      [bsn.GoldParser.Semantic.RuleAttribute("<Param> ::= Identifier SV")]
      public ParamOBJECT( Identifier ID,SVValue theSV)
      {
      
      this.mySV=new SputnikValue("");
      this.theSV=theSV;  
      this.ID=ID;
      }
      
      
      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }
      
      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }
      
      public override void FreeMEM(){
      skap.resetCB(mySV);
      }
         public override SputnikValue GetSV(STACK mystack){
      SkAP.resetCB(mySV,"");
       return mySV;
    }
    }
     public sealed class ParamREF : Computable {
     public SputnikValue mySV;
     public SVValue theSV;

    
      /// <summary>
      /// The leading '&amp;' is dropped by the grammar, so only the SV after it is stored.
      /// </summary>
      [bsn.GoldParser.Semantic.RuleAttribute("<Param> ::= ~'&' SV")]
      public ParamREF( SVValue theSV)
      {
      
      this.mySV=new SputnikValue("");
      this.theSV=theSV;  
      
      }
      
      
      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }
      
      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }
      
      public override void FreeMEM(){
      skap.resetCB(mySV);
      }
      
      public override SputnikValue GetSV(STACK mystack){
      SkAP.resetCB(mySV,"");
       return mySV;}
    
    }
     public sealed class ParamDEFAULT : Computable {

     public SputnikValue mySV;
     public SVValue theSV;
     public Computable expr;
    
      [bsn.GoldParser.Semantic.RuleAttribute("<Param> ::= SV ~'=' <Expression>")]
      public ParamDEFAULT( SVValue theSV,Computable expr)
      {
      
      this.mySV=new SputnikValue("");
      this.theSV=theSV;
      // The default expression is stored as a Computable node. GetSV below does not evaluate it,
      // so it is only computed if other code reads expr.
      this.expr=expr;
      }
      
      
      public override ComputableType cType{
        get { return ComputableType.GENERIC; }
      }
      
      public override void Build( ref ReturnStruct RS,STACK mystack)
      {
        RS.sv.Add(GetSV(mystack));
      }
      
      public override void FreeMEM(){
       skap.resetCB(mySV);
      }
      
      public override SputnikValue GetSV(STACK mystack){
      SkAP.resetCB(mySV,"");
       return mySV;
       }
    
    }






} // namespace Sputnik
