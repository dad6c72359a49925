/*
 * Builds the flat list of identifiers for a comma-separated ID list as the parser reduces it. The
 * list is kept in paramList, and evaluating the node yields an empty string value.
 */
using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class IDList : Computable
    {
        public List<Computable> paramList;
        public SputnikValue mySV;

        [RuleAttribute("<IDList> ::= <ID> ~',' <IDList>")]
        public IDList(Computable param, Computable nextParam)
        {
            mySV = new SputnikValue("");

            if (paramList == null)
            {
                paramList = new List<Computable>();
            }

            if (param != null)
            {
                // The rule recurses on the right, so the tail is already an IDList. The head is
                // put at the front of the tail's list, and that same list object is then shared.
                // For a, b, c the inner node holds [b, c] and the outer node then holds [a, b, c].
                if (nextParam is IDList)
                {
                    // an if IDLIST contains another IDLIST put all the ids into the current id list
                    IDList p = (IDList)nextParam;
                    if (p.paramList == null)
                    {
                        p.paramList = new List<Computable>();
                    }

                    p.paramList.Insert(0, param);

                    paramList = p.paramList;
                }
                else
                {
                    // When the tail is a plain ID, nextParam is inserted before param, so the list
                    // keeps source order as [param, nextParam].
                    paramList.Insert(0, nextParam);
                    paramList.Insert(0, param);
                }
            }
        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.GENERIC;
            }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(this.GetSV(mystack));
        }

        public override void FreeMEM()
        {
            mySV.Clear();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.value = "";
            return mySV;
        }
    }
}
