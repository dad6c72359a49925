using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A script function declaration. The interpreter registers it before the script runs;
    /// running the declaration itself does nothing.
    /// </summary>
    public sealed class Function : Computable
    {
        public Identifier ID;
        public List<Computable> PARAMS;
        public Block CodeBlock;
        /// <summary>
        /// Created once and returned by every GetSV call, so a change made by one caller is seen by
        /// later ones.
        /// </summary>
        private SputnikValue mySV;

        /// <summary>
        /// In the second rule ')' has no ~, so that token fills pars and is what ExpParser.Parse
        /// receives.
        /// </summary>
        [Rule("<Func Decl> ::= ~Function Identifier ~'(' <Params> ~')' <Block>")]
        [Rule("<Func Decl> ::= ~Function Identifier ~'(' ')' <Block>")]
        public Function(Identifier ID, XToken pars, Block CodeBlock)
        {
            this.ID = ID;
            this.PARAMS = ExpParser.Parse(pars);
            this.CodeBlock = CodeBlock;
            mySV = new SputnikValue("");
        }

        public override ComputableType cType
        {
            get { return ComputableType.FUNCTION; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            return mySV;
        }
    }
}
