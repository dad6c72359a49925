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

    }
}
