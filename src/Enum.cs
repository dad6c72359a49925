using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A named enumeration; the interpreter numbers its names before the script runs.
    /// </summary>
    public sealed class Enum : Computable
    {
        public Identifier ID;
        public List<Computable> PARAMS;

        /// <summary>
        /// Tokens marked ~ are dropped by the parser, so the constructor gets only the identifier
        /// and the parameter list.
        /// </summary>
        [Rule("<Enum Decl> ::= ~Enum Identifier ~'{' <Params> ~'}' ~';'")]
        public Enum(Identifier ID, XToken pars)
        {
            this.ID = ID;
            PARAMS = ExpParser.Parse(pars);
        }

        public override ComputableType cType
        {
            get { return ComputableType.ENUM; }
        }

        /// <summary>
        /// Reaching the declaration at run time does nothing, and nothing is held to free.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // A new empty-string value on each call, so a caller's change never reaches later
            // calls.
            return new SputnikValue("");
        }
    }

    /// <summary>
    /// An enumeration of variables: each name becomes a variable holding its number.
    /// </summary>
    public sealed class EnumVars : Computable
    {
        public List<Computable> PARAMS;

        /// <summary>
        /// This form has no identifier after Enum, which is what tells it apart from Enum's rule.
        /// </summary>
        [Rule("<Enum Decl> ::= ~Enum ~'{' <Params> ~'}' ~';'")]
        public EnumVars(XToken pars)
        {
            PARAMS = ExpParser.Parse(pars);
        }

        public override ComputableType cType
        {
            get { return ComputableType.ENUMVARS; }
        }

        /// <summary>
        /// As with Enum, reaching it at run time does nothing.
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
