/*
 * Gathers class declarations from the right-recursive <ClassDecls> rule into one list shared by
 * the chain of nodes, in source order; evaluating it yields an empty string.
 */
using System.Collections.Generic;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;
using System.Windows.Forms;

namespace Sputnik {
    //Takes care of Classes declared in Sputnik
    public sealed class ClassDecls : Computable {

        public List<Computable> declList = null;
        public SputnikValue mySV;

        /// <summary>
        /// Each non-null decl is put at the front of the following node's list, which this node
        /// then shares; for A B, B is inserted first and then A at index 0, giving [A, B]. A null
        /// decl adds nothing.
        /// </summary>
        [Rule(@"<ClassDecls> ::= ")]
        [Rule(@"<ClassDecls> ::= <ClassDecl> <ClassDecls>")]
        public ClassDecls(Computable decl, ClassDecls nextDecls) {
            mySV = new SputnikValue("");

            if (declList == null) {
                declList = new List<Computable>();
            }

            //Add Decls
            if (nextDecls == null && decl != null) {
                //Last Decl
                declList.Insert(0, decl);
            }
            else if (decl != null) {
                //First Decl
                if (nextDecls.declList == null) {
                    nextDecls.declList = new List<Computable>();
                }
                nextDecls.declList.Insert(0, decl);
                declList = nextDecls.declList;
            }
        }

        public override ComputableType cType {
            get {
                return ComputableType.GENERIC;
            }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack) {
            RS.sv.CloneSV(this.GetSV(mystack));
        }

        public override void FreeMEM() {
            mySV.Free();
        }

        /// <summary>
        /// Resets and returns the same instance on every call, so Build clones it rather than
        /// keeping it.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack) {
            mySV.SetValueSTRING("");
            return mySV;
        }
    }
}
