/*
 * Builds the grammar node for either form of the default-statement rule, keeps its statement list,
 * and always evaluates to an empty string. Build and GetSV both go through the single mySV value
 * that the node owns.
 */
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;  
using Semantic = bsn.GoldParser.Semantic;
using bsn.GoldParser.Parser;
using System.Net.WebSockets;

using System.Xml.XPath;
using System.Xml.Xsl;

namespace Sputnik
{
    public sealed class Default : Computable
    {
        public SputnikValue mySV;
        public StmList stmList;
        [Semantic.Rule("<Default Stm> ::= ~Default ~':' <Stm List>")]
        [Semantic.Rule("<Default Stm> ::= ")]        
        public Default(StmList stmList)
        {
            // mySV is created once per node and reused for every evaluation, and FreeMEM releases
            // it.
            mySV = new SputnikValue("");
            this.stmList = stmList;
        }
        public override ComputableType cType 
        {
            get { return (ComputableType.GENERIC); }
        }
        public override void Build(ref ReturnStruct RS, STACK mystack) 
        {
            // RS.sv is filled from GetSV's result, so it also ends up holding an empty string.
            RS.sv.CloneSV(GetSV(mystack));
        }
        public override void FreeMEM() 
        {
            mySV.FreeMEM();
        }
        public override SputnikValue GetSV(STACK mystack)
        {
            // GetSV hands back the same shared object each time, so resetting it here overwrites
            // anything a caller stored in it.
            mySV.SetValueSTRING("");
            return (mySV);
        }
    }
}
