/*
 * Holds a class declared with an extends list and builds its merged class at run time. The
 * constructor flattens the parsed base names into ExtendedIds. BuildClass looks each name up in
 * the interpreter's class list, in order, and folds it into MyCLASS with MergeClass, collecting
 * the names of all direct and indirect bases. MergeClass returns a new Class whose declaration
 * list is rebuilt from its sorted lists, so the result can feed the next merge.
 */
namespace Sputnik
{
    using System;
    using System.Collections.Generic;
    using bsn.GoldParser.Parser;
    using bsn.GoldParser.Semantic;

    public sealed class ClassInherit : Computable
    {
        public SputnikValue Value;

        public Identifier ID;

        public List<Identifier> ExtendedIds;

        public STACK myStaticStack;

        /// <summary>
        /// The merged class: null until the first base is found, then replaced by each later merge.
        /// </summary>
        public Class MyCLASS;

        public ClassDecls clsDecls;

        public List<string> INHERITED;

        /// <summary>
        /// exID is either one Identifier or an IDList whose entries are identifiers or IDLists of
        /// identifiers. Both levels are flattened into ExtendedIds in source order.
        /// </summary>
        [bsn.GoldParser.Semantic.Rule("<Class Decl> ::= ~Class Identifier ~extends <IDList> ~'{' <ClassDecls> ~'}' ~';'")]
        public ClassInherit(Identifier ID, XToken exID, ClassDecls clsDecls)
        {
            this.Value = new SputnikValue("");
            this.ID = ID;
            this.ExtendedIds = new System.Collections.Generic.List<Identifier>();
            if (exID is Identifier)
            {
                this.ExtendedIds.Add((Identifier)exID);
            }
            else if (exID is IDList)
            {
                IDList iDList = (IDList)exID;
                foreach (Computable computable in iDList.paramList)
                {
                    if (computable is IDList)
                    {
                        IDList iDList2 = (IDList)computable;
                        foreach (Computable current in iDList2.paramList)
                        {
                            Identifier item = (Identifier)current;
                            this.ExtendedIds.Add(item);
                        }
                    }
                    else
                    {
                        Identifier item2 = (Identifier)computable;
                        this.ExtendedIds.Add(item2);
                    }
                }
            }
            this.clsDecls = clsDecls;
        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.CLASSINHERIT;
            }
        }

        /// <summary>
        /// Merges bases from left to right. For "extends A, B", the first step gives A's
        /// declarations plus this class's own, and this class's functions override A's. The second
        /// step starts from B's declarations and adds that result, so functions from A or this
        /// class replace B's functions of the same name.
        /// </summary>
        public void BuildClass(STACK mystack)
        {
            this.INHERITED = new System.Collections.Generic.List<string>();
            foreach (Identifier ID in this.ExtendedIds)
            {
                // A name already collected, whether direct or through an earlier base's INHERITED
                // list, is reported as a runtime error.
                if (this.INHERITED.Contains(ID.ToString()))
                {
                    Parser.Instance.RuntimeError(string.Concat(new System.String[]
					{
						"Error in class '",
						this.ID.ToString(),
						"' extending class '",
						ID.ToString(),
						"'. Clasess cannot inherit from the 'same' class twice (directly or indirectly)."
					}));
                }
                // Names are looked up lower-cased. A missing base raises CLASS_NOT_FOUND on the
                // given stack.
                Class @class = mystack.myInterp.classList.Find(ID.ToString().ToLower());
                if (@class != null)
                {
                    if (this.MyCLASS == null)
                    {
                        this.MyCLASS = ClassInherit.MergeClass(this.ID, @class, this.clsDecls.declList);
                    }
                    else
                    {
                        this.MyCLASS = ClassInherit.MergeClass(this.ID, @class, this.MyCLASS.clsDecls.declList);
                    }
                    this.INHERITED.Add(@class.ID.ToString());
                    foreach (string current in @class.INHERITED)
                    {
                        if (!this.INHERITED.Contains(current))
                        {
                            this.INHERITED.Add(current);
                        }
                    }
                    @class = null;
                }
                else
                {
                    mystack.ThrowException(STACKErrors.CLASS_NOT_FOUND, string.Concat(new System.String[]
					{
						"Error in class '",
						ID.ToString(),
						"' does not exist. It is extended by class '",
						this.ID.ToString(),
						"'"
					}));
                }
            }
            // Only the final merged class receives the collected names. The classes from earlier
            // merges are no longer referenced here.
            foreach (string current in this.INHERITED)
            {
                this.MyCLASS.INHERITED.Add(current);
            }
        }

        /// <summary>
        /// Builds a Class from foundClass's declarations with overriding off, then adds declsToAdd
        /// with overriding on.
        /// </summary>
        public static Class MergeClass(Identifier ID, Class foundClass, System.Collections.Generic.List<Computable> declsToAdd)
        {
            Class @class = new Class(ID, foundClass.clsDecls);
            @class.AddStuffFromDecls(declsToAdd, true);
            // The merged class gets its own ClassDecls, so the base class's declList stays as it is.
            @class.clsDecls = new ClassDecls(null, null);
            // Rebuilds the list in this order: statements, functions, static function wrappers,
            // overloaded operators, static variable declarations. Each replaced function appears
            // once, so a later merge can pass this list as declsToAdd.
            List<Computable> clsDecls = @class.clsDecls.declList;
            clsDecls.Clear();
            foreach (Computable current in @class.execDecls)
            {
                clsDecls.Add(current);
            }
            foreach (Function function in @class.fList.All())
            {
                clsDecls.Add(function);
            }
            foreach (Computable current in @class.staticfuncDecls)
            {
                clsDecls.Add(current);
            }
            foreach (OverloadOP current in @class.oopList.oopList)
            {
                clsDecls.Add(current);
            }
            foreach (Computable current in @class.staticDecls)
            {
                clsDecls.Add(current);
            }
            return @class;
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(this.GetSV(mystack));
        }

        public override void FreeMEM()
        {
            this.Value.FreeMEM();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            this.Value.SetValueSTRING("");
            return this.Value;
        }
    }
}
