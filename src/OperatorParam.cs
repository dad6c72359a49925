/*
 * Wraps the optional parameter of an operator overload definition so the overload builder can take
 * out the parsed parameter. Evaluating this node always gives an empty string, which it keeps in
 * its own reusable value.
 */
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

using System.Transactions;
using System.Data;
using System.Data.SqlClient;

using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace Sputnik
{
    /// <summary>
    /// A Representation of the Generic OverLoadedOp Rule:
    /// &lt;OperatorParam&gt; ::=  // &lt;OperatorParam&gt; ::= ~'(' &lt;Param&gt; ~')'
    /// </summary>
    public sealed class OperatorParam : Computable
    {   // Fields
        public SputnikValue mySV;
        /// <summary>
        /// The parsed parameter, read directly by the overload builder.
        /// </summary>
        public Computable tParam;

        [Rule("<OperatorParam> ::=")]
        [Rule("<OperatorParam> ::= ~'(' <Param> ~')'")]
        public OperatorParam(Computable tParam)
        {
            this.mySV = new SputnikValue("");
            // The parameter is only stored here. Nothing in this class evaluates it.
            this.tParam = tParam;
        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.GENERIC;
            }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(GetSV(mystack));
        }

        public override void FreeMEM()
        {
            this.mySV.FreeMEM();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // The shared value is reset on every call, so each caller gets an empty string back.
            // Build copies that value into the caller's result.
            this.mySV.SetValueSTRING("");
            return this.mySV;
        }
    }

}
