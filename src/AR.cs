namespace Sputnik
{
    /// <summary>
    /// Variable lookups and writes with an explicit scope, for scoped variables and regex groups
    /// (VariableTable).
    /// </summary>
    public static class AR
    {
        /// <summary>
        /// True when the name is set in the innermost local scope.
        /// </summary>
        public static bool Contains(string Name, STACK mystack)
        {
            return VariableTable.LocalExists(Name, mystack);
        }

        public static SputnikValue GetVariable(VarScope Scope, string Name, STACK mystack)
        {
            return VariableTable.GetSV(Scope, Name, mystack);
        }

        public static SputnikValue DeepGetVariable(string Name, STACK mystack)
        {
            return VariableTable.GetSVLocalMaxDepth(Name, mystack);
        }

        public static class Do
        {
            public static void SetVariable(VarScope Scope, string Name, string Value, SymEQType Action, STACK mystack)
            {
                VariableTable.SetSV(Scope, Name, Value, Action, mystack);
            }

            public static void SetVariable(VarScope Scope, string Name, SputnikValue Value, SymEQType Action, STACK mystack)
            {
                VariableTable.SetSV(Scope, Name, Value, Action, mystack);
            }

            public static void SetVariable(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
            {
                VariableTable.SetSVLocalMaxDepth(Name, Value, Action, mystack);
            }
        }
    }
}
