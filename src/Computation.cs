namespace Sputnik
{
    public static class Computation
    {
        /// <summary>
        /// A parameter to evaluate; the stack to evaluate it on is given when its value is read.
        /// </summary>
        public static Evaluation evaluate(Computable c) { return new Evaluation(c); }

        public sealed class Evaluation
        {
            private readonly Computable c;
            public Evaluation(Computable c) { this.c = c; }
            public SputnikValue sv_getSV(STACK stack) { return c.GetSV(stack); }
            public string sv_getString(STACK stack) { return (string)c.GetSV(stack); }
            public double sv_getDouble(STACK stack) { return (double)c.GetSV(stack); }
        }
    }
}
