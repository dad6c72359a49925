using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A label that Goto jumps to ("name:"); running it does nothing.
    /// </summary>
    public sealed class Labelx : Computable
    {
        public Identifier ID;

        /// <summary>
        /// The colon is dropped, so the constructor gets only the name.
        /// </summary>
        [Rule("<Normal Stm> ::= Identifier ~':'")]
        public Labelx(Identifier ID)
        {
            this.ID = ID;
        }

        public override ComputableType cType
        {
            get { return ComputableType.LABEL; }
        }

        /// <summary>
        /// Reaching a label does nothing, and its value is always a new empty string.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            return new SputnikValue("");
        }
    }
}
