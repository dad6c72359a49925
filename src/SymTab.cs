using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Variable lookups and writes by name, as the value nodes make them (VariableTable).
    /// </summary>
    public static class SymTab
    {
        public static SputnikValue getSoftkey(string Name, STACK mystack)
        {
            return VariableTable.GetSVLocalMaxDepth(Name, mystack);
        }

        public static SputnikValue getSoftkey(VarScope Scope, string Name, STACK mystack)
        {
            return VariableTable.GetSV(Scope, Name, mystack);
        }

        public static void SymSet_MaxLocalScope(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            VariableTable.SetSVLocalMaxDepth(Name, Value, Action, mystack);
        }

        /// <summary>
        /// A GLOBAL name is set in the global table, any other in the outermost local scope.
        /// </summary>
        public static void SymSet_MaxLocalScope(VarScope Scope, string Name, string Value, SymEQType Action, STACK mystack)
        {
            if (Scope == VarScope.GLOBAL)
                VariableTable.SetSVGlobal(Name, new SputnikValue(Value), Action, mystack);
            else
                VariableTable.SetSVLocalMaxDepth(Name, new SputnikValue(Value), Action, mystack);
        }

        /// <summary>
        /// Fills the array value with the value of each element node: a "key => value" element
        /// sets that key (an integer key sets that index), any other element is appended as a copy.
        /// </summary>
        public static void SymSetList(SputnikValue arraySV, List<Computable> elements, SymEQType Action, STACK mystack)
        {
            SVList list = arraySV.AsList();
            foreach (Computable element in elements)
            {
                if (element is OpUnaryHashKeyValue)
                {
                    OpUnaryHashKeyValue pair = (OpUnaryHashKeyValue)element;
                    SputnikValue key = pair.vKey.GetSV(mystack);
                    if (key.IsInteger())
                        list.SetKey(key.GetInteger(), new SputnikValue(pair.vValue.GetSV(mystack), false), Action);
                    else
                        list.SetKey((string)key, new SputnikValue(pair.vValue.GetSV(mystack), false), Action);
                }
                else
                    list.Push(new SputnikValue(element.GetSV(mystack), false));
            }
        }
    }
}
