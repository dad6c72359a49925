namespace Sputnik
{
    /// <summary>
    /// Base class for operator tokens.
    /// </summary>
    public abstract class Operator : XToken
    {
        public abstract bool ReturnCORE { get; }
        /// <summary>
        /// The operator may replace core, which is why it is passed by ref.
        /// </summary>
        public abstract void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack);

        /// <summary>
        /// True when the left operand is a plain value (a number or text), not an array or object.
        /// </summary>
        protected bool CheckSvPrimitiveType(OperatorType opType, SputnikValue core, STACK mystack)
        {
            SVType t = core.TYPE();
            return t != SVType.ARRAY && t != SVType.OBJECT && t != SVType.ERROR;
        }

        /// <summary>
        /// The logical operators on plain values: core becomes 1 or 0.
        /// </summary>
        protected void DoSvPrimitive(OperatorType opType, SputnikValue core, SputnikValue var, STACK mystack)
        {
            bool result = opType == OperatorType.OpOR ? (core.isTrue() || var.isTrue()) : (core.isTrue() && var.isTrue());
            core.SetValueINT64(result ? 1L : 0L);
        }

    }
}
