/*
 * Represents a goto statement that names a target identifier. Its type is reported as GOTO. Build
 * writes the node's empty value into RS.sv and leaves RS.flag untouched. Nothing in this code
 * reads the stored identifier.
 */
using System.Windows.Forms;

using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class Goto : Computable
    {
        public SputnikValue mySV;
        public Identifier ID;

        #region Constructor

        [Rule(@"<Normal Stm> ::= ~Goto Identifier ~';'")]
        public Goto(Identifier ID)
        {
            this.mySV = new SputnikValue("");

            this.ID = ID;
        }

        #endregion

        #region Properties

        public override ComputableType cType
        {
            get
            {
                return (ComputableType.GOTO);
            }
        }

        #endregion

        #region Methods

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // Only the value is written here. The flag and label in RS stay as they were, and ID
            // is not used.
            RS.sv.SetValue((this.GetSV(mystack)));
            return;
        }

        public override void FreeMEM()
        {
            mySV.FreeMEM();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.SetValue("");
            return (mySV);
        }

        #endregion
    }
}
