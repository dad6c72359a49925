using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A list of statements (a block's body) or of top-level declarations, in source order.
    /// </summary>
    public sealed class StmList : Computable
    {
        public List<Computable> declList;

        [Rule("<Stm List> ::= <Stm> <Stm List>")]
        [Rule("<Stm List> ::= ")]
        [Rule("<Decls> ::= <Decl> <Decls>")]
        [Rule("<Decls> ::= ")]
        public StmList(Computable decl, StmList nextDecls)
        {
            // The grammar is right-recursive, so the nested list is built first and reused.
            // Inserting at the front keeps source order. A null decl adds nothing.
            declList = nextDecls != null ? nextDecls.declList : new List<Computable>();
            if (decl != null)
                declList.Insert(0, decl);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        /// <summary>
        /// This runs the same statements as the override below, with the arguments swapped.
        /// </summary>
        public void Build(STACK mystack, ref ReturnStruct RS)
        {
            mystack.ExecuteDECLS(ref RS, declList);
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            mystack.ExecuteDECLS(ref RS, declList);
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // Used as a value, a statement list gives an empty string.
            return new SputnikValue("");
        }
    }
}
