using System;

namespace Sputnik {
    /// <summary>
    /// Carries control flow (goto, break, return and the like) and the statement result between
    /// nested Build calls.
    /// </summary>
    public sealed class ReturnStruct {
        public ReturnFlag flag;
        public SputnikValue sv;
        /// <summary>
        /// Sets the result value from any .NET value.
        /// </summary>
        public object retval { get { return sv; } set { sv.SetValueAny(value); } }
        /// <summary>
        /// Target label name while flag is GOTO.
        /// </summary>
        public String label;
        public string myThread = null;
    }
}
