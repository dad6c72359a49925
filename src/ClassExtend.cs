/*
 * Grammar rule object for extending an existing class: at run time it looks up the named class,
 * swaps it in the interpreter's class list for a new class built on it plus the extra
 * declarations, and itself evaluates to an empty string.
 */
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	public sealed class ClassExtend : Computable
	{
		public SputnikValue mySV;
		public Identifier ID;
		public ClassDecls clsDecls;

		[Rule("<Class Decl> ::= ~Class ~extends Identifier ~'{' <ClassDecls> ~'}' ~';'")]
		public ClassExtend(Identifier ID, ClassDecls clsDecls)
		{
			mySV = new SputnikValue("");

			this.ID = ID;
			this.clsDecls = clsDecls;
		}
		
		public override ComputableType cType { get { return ComputableType.CLASSEXTEND; } }

		public void DoExtension(STACK mystack)
		{
			Class cls = mystack.myInterp.classList.Find(ID.ToLower());
			if(cls != null)
			{
				mystack.myInterp.classList.Remove(cls);
				Class newClass = new Class(ID, cls, clsDecls.declList);
				// Carries the old class's static stack over so its static state survives the
				// replacement.
				newClass.myStaticStack = cls.myStaticStack;
				mystack.myInterp.classList.Add(newClass);
				return;
			}
			else
			{
				mystack.ThrowException(STACKErrors.PARSE_FAILED, string.Concat(
					new string[] { "Unknown class '", ID.GetSV(mystack).Str(), "' to extend '", ID.GetSV(mystack).Str(), "'" }));
				return;
			}
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.CloneSV(GetSV(mystack));
		}

		public override void FreeMEM()
		{
			mySV.FreeMEM();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// Reset on every call, so Build always clones an empty string.
			mySV.SetValueSTRING("");
			return mySV;
		}
	}
}
