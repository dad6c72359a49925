/*
 * Semantic node for a continue statement, created by the grammar rule on its constructor. Building
 * it puts an empty string into the shared return struct and raises the CONTINUE flag, which the
 * enclosing loop reads.
 */
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class Continue : Computable
    {
        public SputnikValue mySV;

        [Rule(@"<Normal Stm> ::= ~Continue ~';'")]
        public Continue()
        {
            mySV = new SputnikValue("");
        }

        public override ComputableType cType { get { return ComputableType.GENERIC; } }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(GetSV(mystack));
            // The flag is the only signal the loop gets; the value is always empty.
            RS.flag = ReturnFlag.CONTINUE;
        }

        public override void FreeMEM()
        {
            mySV.Free();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.SetValueSTRING("");
            return mySV;
        }
    }
}
