namespace Sputnik
{
    /// <summary>
    /// Assigns a script variable by name (as written, in any case) from program code.
    /// </summary>
    public static class RVALUE
    {
        public static void doAssign(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            VariableTable.SetSV(VarScope.ANY, Name.ToLower(), Value, Action, mystack);
        }
    }
}
