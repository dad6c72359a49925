using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// The root of a parsed script: its declarations and statements, in source order.
    /// </summary>
    public sealed class Start : Computable
    {
        public StmList decls;

        [Rule("<Start> ::= <Decls>")]
        public Start(StmList decls)
        {
            this.decls = decls ?? new StmList(null, null);
        }

        /// <summary>
        /// Parses the given lines; a text that does not parse leaves an empty declaration list.
        /// </summary>
        internal Start(Parser parser, string fName, List<string> lines)
        {
            Start parsed = parser.Parse(fName, lines);
            decls = parsed != null ? parsed.decls : new StmList(null, null);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            mystack.ExecuteDECLS(ref RS, decls.declList);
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
