using System;


namespace Sputnik
{
    /// <summary>
    /// Runs a block while holding a named lock, so blocks sharing a name across threads exclude
    /// each other.
    /// </summary>
    public sealed class Lock : Computable
    {
        public SputnikValue ResultValue;
        public override ComputableType cType { get { return ComputableType.GENERIC; } }
        
        public String LockName;
        public Block codeBlock;

        [bsn.GoldParser.Semantic.Rule("<Normal Stm> ::= ~ThreadLock ~'(' StringLiteral ~')' <Block>")]

        public Lock(StringLiteral LockName, Block codeBlock)
        {
            ResultValue = new SputnikValue("");

            this.LockName = LockName.value;
            this.codeBlock = codeBlock;
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            // The registry lock stays held for the whole block, so any two lock statements are
            // serialised, whatever their names.
            lock (mystack.myInterp.ThreadLocksLOCK)
            {
                // The lock object is created on first use under the name and kept for later uses.
                if (!mystack.myInterp.ThreadLocks.ContainsKey(LockName))
                    mystack.myInterp.ThreadLocks.Add(LockName, new Object());

                lock (mystack.myInterp.ThreadLocks[LockName])
                {
                    codeBlock.Build(ref RS, mystack);
                }
            }
        }
        public override void FreeMEM()
        {
            SputnikValue.Free(ResultValue);
            ResultValue.SetValueSTRING("");
        }
        public override SputnikValue GetSV(STACK mystack)
        {
            ResultValue.SetValueSTRING("");
            return ResultValue;
        }
    }
}
