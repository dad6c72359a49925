/*
 * Implements the script function setcompiledflag, which sets the static Program.COMPILED to true
 * on every call. It ignores all its arguments and never resets the flag.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfSetCompiledFlag : COREFunction
    {
        public cfSetCompiledFlag()
        {
        }

        public override string Name
        {
            get { return "setcompiledflag"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {
            Program.COMPILED = true;
        }

    }
}
