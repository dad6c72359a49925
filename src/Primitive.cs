namespace Sputnik
{
    /// <summary>
    /// Sets a script variable named as in a script ("$name") from program code.
    /// </summary>
    public static class Primitive
    {
        public static void InterpretInto(string VarName, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            VariableTable.SetSV(VarScope.ANY, VarName.TrimStart('$').ToLower(), Value, Action, mystack);
        }
    }
}
