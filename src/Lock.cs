/*
 * Runs a block while holding a monitor picked by a string name, so blocks that name the same
 * string on one interpreter never run at the same time. Named lock objects live in the
 * interpreter's ThreadLocks dictionary, are created on first use and are not removed here.
 */
using System;


namespace Sputnik
{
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
            // The registry lock is held only while the named lock object is looked up, so lock
            // statements with different names do not serialise each other.
            Object namedLock;
            lock (mystack.myInterp.ThreadLocksLOCK)
            {
                // Checking and adding under the registry lock keeps two threads using a new name
                // from creating two different lock objects.
                if (!mystack.myInterp.ThreadLocks.ContainsKey(LockName))
                    mystack.myInterp.ThreadLocks.Add(LockName, new Object());

                namedLock = mystack.myInterp.ThreadLocks[LockName];
            }

            lock (namedLock)
            {
                // The lock statement releases the monitor even when the block throws.
                codeBlock.Build(ref RS, mystack);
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
