/*
 * Resolves a possibly scope-prefixed variable reference into its stored value, creating the
 * variable as an empty string when lookup fails. The constructor fixes SCOPE from the prefix token
 * once; GetSV then reads with that scope, while GetSVMaxLocalDepth ignores scope and uses a deep
 * lookup.
 */
using System;
using System.Windows.Forms;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	public sealed class SVScope : Computable
	{
		/* ========================================
		 * SVScope
		 * Does variable lookup, with variable
		 * scope definition.
		 * ========================================*/

		public VarScope SCOPE;
		public String Name;
		public Boolean bThis;
		
		[Rule("<Value> ::= <Scope> SV")]
		public SVScope(XToken theScope, SVValue theSV)
		{
			Name = theSV.value;
			SCOPE = VarScope.ANY;

			// If we are calling the this variable and it is not
			// part of the structure
			if(Name.Equals(Parser.THIS)) { bThis = true; }
			else { bThis = false; }

			// Determine scope
			if (theScope is XTerm)
			{
				String xScope = ((XTerm)theScope).value.ToLower();
				if (xScope.Equals(Parser.LOCAL))
				{
					SCOPE = VarScope.LOCAL;					
				}

				else if(xScope.Equals(Parser.BB) || xScope.Equals(Parser.BE))
				{
					SCOPE = VarScope.GLOBAL;			
				}
			}
		}

		// COMPUTABLE INTERFACE
		public override ComputableType cType
		{
			get
			{
				return ComputableType.GENERIC;
			}
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(this.GetSV(mystack));
		}

		public override void FreeMEM()
		{
		}

		public override SputnikValue GetSV(STACK mystack)
		{
            // For LOCAL, a missing name is created first, so the read below finds it in the local
            // scope.
            if (SCOPE == VarScope.LOCAL)
            {
                if (!Sputnik.AR.Contains(this.Name, mystack))
                {
                    Sputnik.AR.Do.SetVariable(SCOPE, Name, "", SymEQType.EQ, mystack);
                }
            }

            SputnikValue retval = Sputnik.AR.GetVariable(SCOPE, Name, mystack);
            // Other scopes may still miss; the variable is then created empty and read again.
            if (retval == null)
            {
                Sputnik.AR.Do.SetVariable(SCOPE, Name, "", SymEQType.EQ, mystack);
                retval = Sputnik.AR.GetVariable(SCOPE, Name, mystack);
            }
            return retval;
		}

        public SputnikValue GetSVMaxLocalDepth(STACK mystack)
        {
            SputnikValue retval = Sputnik.AR.DeepGetVariable(this.Name, mystack);
            if (retval == null)
            {
                Sputnik.AR.Do.SetVariable(this.Name, new SputnikValue(""), SymEQType.EQ, mystack);
                retval = Sputnik.AR.DeepGetVariable(this.Name, mystack);
            }
            return retval;
        }

	}
}
