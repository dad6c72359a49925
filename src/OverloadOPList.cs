using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// The operators a class overloads, one entry per operator kind.
    /// </summary>
    public sealed class OverloadOPList
    {
        public List<OverloadOP> oopList = new List<OverloadOP>();

        public void Add(OverloadOP op)
        {
            // Add does not check for an existing entry of the same type. Lookups then find the
            // first one added.
            oopList.Add(op);
        }

        public bool ContainsKey(OperatorType opType)
        {
            return oopList.Exists(op => op.oType == opType);
        }

        public bool Contains_OverloadedOP(OperatorType opType)
        {
            return ContainsKey(opType);
        }

        public OverloadOP this[OperatorType opType]
        {
            // The search is linear. When no entry matches, this gives the default of OverloadOP.
            get { return oopList.Find(op => op.oType == opType); }
        }
    }
}
