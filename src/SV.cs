/*
 * Leaf nodes that produce SputnikValues. SVValue names a variable and fetches it from the symbol
 * table, creating it as an empty value if it does not exist yet. SVLink hands back a value
 * supplied from outside, and StaticStringLiteral rebuilds its text each time it is evaluated.
 * VArray keeps its element expressions and builds an array value from them through SymSetList on
 * each evaluation. Every node's Build assigns the GetSV result into RS.sv.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    [bsn.GoldParser.Semantic.Terminal("SV")]
    public sealed class SVValue : Computable
    {
        /// <summary>
        /// Variable name used as the symbol-table key.
        /// </summary>
        public string value;
        private SputnikValue mySV;

        public SVValue(string value)
        {
            // The first character of the token is dropped and the rest lowercased. Two tokens that
            // differ only in case after that first character therefore name the same variable.
            this.value = value.Substring(1).ToLower();
            mySV = new SputnikValue("");
        }

        public override ComputableType cType
        {
            get { return ComputableType.SV; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Assign(Get_SV(mystack));
        }

        public override void FreeMEM()
        {
        }

        /// <summary>
        /// Works like GetSV but uses the scope-less SymTab overloads and stores a fresh
        /// SputnikValue when the name is missing.
        /// </summary>
        public SputnikValue GetSVMaxLocalDepth(STACK mystack)
        {
            SputnikValue tmp = SymTab.getSoftkey(value, mystack);
            // A missing variable is created empty at the maximum local scope, then looked up
            // again, so the returned object is the one held in the table.
            if (tmp == null)
            {
                SymTab.SymSet_MaxLocalScope(value, new SputnikValue(""), SymEQType.EQ, mystack);
                tmp = SymTab.getSoftkey(value, mystack);
            }

            return tmp;
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Searches with VarScope.ANY. Reading an undefined name does not fail: it creates the
            // variable as an empty string and returns that.
            SputnikValue tmp = SymTab.getSoftkey(VarScope.ANY, value, mystack);
            if (tmp == null)
            {
                SymTab.SymSet_MaxLocalScope(VarScope.ANY, value, "", SymEQType.EQ, mystack);
                tmp = SymTab.getSoftkey(VarScope.ANY, value, mystack);
            }
            return tmp;
        }
    }

    // stores an sv for use by obj space plugins and such.
    public sealed class SVLink : Computable
    {
        public SputnikValue mySV;
        public SVLink(SputnikValue value)
        {
            // Only the reference is stored, so GetSV returns the supplied object itself and
            // changes made through either side are visible to both.
            mySV = value;
        }
        
        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Assign(Get_SV(mystack));
        }

        /// <summary>
        /// Does nothing, so the linked value is never freed by this node.
        /// </summary>
        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            return mySV;
        }
    }

    [bsn.GoldParser.Semantic.Terminal("StaticStringLiteral")]
    public sealed class StaticStringLiteral : Computable
    {
        public string value;
        public bool NUMERIC = false;
        private SputnikValue mySV;
        public StaticStringLiteral(string value)
        {
            // The first and last characters (the literal's delimiters) are removed before Subber
            // runs. A token shorter than two characters makes Substring throw.
            this.value = sStringLiteral.Subber(value.Substring(1, value.Length - 2), "\\", "$");
            mySV = new SputnikValue(this.value);
            // Numeric-ness is computed once from the processed literal text.
            NUMERIC = this.value.IsNumeric();
        }
        
        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Assign(Get_SV(mystack));
        }

        public override void FreeMEM()
        {
            mySV.Free();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // The text is written back on every call, so any in-place change a caller made to the
            // returned object, e.g. by the "." operator, is undone on the next evaluation.
            mySV.SetStringValue(value);
            return mySV;
        }
    }

    public sealed class VArray : Computable
    {
        public SputnikValue mySV;
        public List<Computable> Params;

        /// <summary>
        /// The second rule accepts an empty "Array()", which yields an array with no parsed
        /// expressions.
        /// </summary>
        [bsn.GoldParser.Semantic.Rule("<Value> ::= ~Array ~'(' <Expressions> ~')'")]
        [bsn.GoldParser.Semantic.Rule("<Value> ::= ~Array ~'(' ')'")]
        public VArray(XToken exprs)
        {
            mySV = new SputnikValue("");
            // Params holds the parsed element expressions, not values, and is built once at parse
            // time.
            Params = ExpParser.Parse(exprs);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.Assign(Get_SV(mystack));
        }

        public override void FreeMEM()
        {
            mySV.Free();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Each evaluation turns mySV back into an array. SymSetList then fills it from Params
            // using the current stack, so the elements reflect values at evaluation time.
            mySV.SetValueArray();
            SVList tmp = mySV.GetArray();

            SymTab.SymSetList(mySV, Params, SymEQType.EQ, mystack);

            return mySV;
        }
    }
}
