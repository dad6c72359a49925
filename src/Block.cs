/*
 * Turns a brace-delimited statement list into an executable node. Build opens a block scope on the
 * variable table, runs the list's declarations against the caller's ReturnStruct, and then closes
 * that scope. GetSV instead runs the block into the node's own ReturnStruct after clearing it, and
 * returns the node's empty-string value.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Security.AccessControl;
using System.Windows.Forms;

using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class Block : Computable
    {
        public StmList stmList;
        public SputnikValue mySV;
        public ReturnStruct myRS;


        #region Constructor

        [Rule(@"<Block> ::= ~'{' <Stm List> ~'}'")]
        public Block(StmList stmList)
        {
            // The node never produces a value of its own, so GetSV always hands back this empty
            // string.
            this.mySV = new SputnikValue("");
            this.stmList = stmList;
            myRS = new ReturnStruct();
            myRS.flag = ReturnFlag.NONE;
            myRS.label = "";
            myRS.sv = new SputnikValue();
        }

        #endregion

        #region Properties

        public override ComputableType cType
        {
            get
            {
                return (ComputableType.BLOCK);
            }
        }

        #endregion

        #region Methods

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // The push and the pop bracket the execution, so names declared inside the braces are
            // tied to this scope. The pop runs after ExecuteDECLS returns, whatever flag the
            // statements left in RS.
            VariableTable.Push(ScopeType.BLOCK, mystack);
            mystack.ExecuteDECLS(ref RS, stmList.declList);
            VariableTable.Pop(mystack);
        }

        public override void FreeMEM()
        {
            mySV.SetValue("");
            mySV.FreeMEM();
            myRS.sv.FreeMEM();
            myRS.flag = ReturnFlag.NONE;
            myRS.label = "";
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Clearing first resets the flag to NONE and the label to empty, so a break or goto
            // from an earlier evaluation cannot carry into this run.
            FreeMEM();
            Build(ref myRS, mystack);
            return (mySV);
        }

        #endregion
    }
}
