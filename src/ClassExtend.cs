using bsn.GoldParser.Semantic;

namespace Sputnik
{
	/// <summary>
	/// Grammar node for a class extends statement; it looks up an existing class by name and swaps
	/// it for a version carrying the extra declarations.
	/// </summary>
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
			Class cls = mystack.myInterp.classList.getClass(ID.GetSV(mystack).Str());
			if(cls != null)
			{
				// The old entry is removed before the new class is added, so the list never holds
				// both versions under one name.
				mystack.myInterp.classList.remove(cls);
				Class newClass = new Class(ID, cls, clsDecls.declList);
				mystack.myInterp.classList.add(newClass);
				return;
			}
			else
			{
				// An unknown class name raises a parse failure and the class list is left
				// unchanged.
				ErrorHandler.RaiseError(mystack, STACKErrors.PARSE_FAILED, Utility.StringArrayToString(
					new string[] { "Unknown class '", ID.GetSV(mystack).Str(), "' to extend '", ID.GetSV(mystack).Str(), "'" }));
				return;
			}
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.store(Exec(mystack));
		}

		public override void FreeMEM()
		{
			mySV.FreeMEM();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// This statement yields no value, so it always reports an empty string.
			mySV.storeStr("");
			return mySV;
		}
	}
}
