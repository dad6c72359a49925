/*
 * Keeps Function objects in a dictionary keyed by each function's ID value. Every method here
 * takes the same myLock before touching the dictionary, so threads add, remove, look up and
 * snapshot entries one at a time.
 */
using System.Collections.Generic;
using bsn.GoldParser;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class FunctionList
    {
        public readonly object myLock = new object();
        public Dictionary<string, Function> Functions = new Dictionary<string, Function>();
        public FunctionList() { }
        public void Remove(Function cmd)
        {
            lock (myLock)
            {
                Functions.Remove(cmd.ID.value);
            }
        }
        public void Remove(string cmd)
        {
            lock (myLock)
                Functions.Remove(cmd);
        }
        public void Add(Function cmd)
        {
            // Dictionary.Add throws ArgumentException when a function with the same ID value is
            // already present, instead of replacing it.
            lock (myLock)
                Functions.Add(cmd.ID.value, cmd);
        }
        public bool Contains(string name)
        {
            lock (myLock)
                if (Functions.ContainsKey(name))
                    return (true);
                else
                    return (false);
        }
        public Function Find(string name)
        {
            // Contains takes myLock again on the same thread; a C# lock is reentrant, so this does
            // not block.
            lock (myLock)
                if (Contains(name))
                    return (Functions[name]);
                else
                    return (null);
        }
        public static implicit operator List<Function>(FunctionList list) { return list.All(); }
        public List<Function> All()
        {
            List<Function> rtn;
            lock (myLock)
            {
                // Copying the values into a new list lets callers iterate the result after the
                // lock is released, and later adds or removes do not change it.
                rtn = new List<Function>(Functions.Values);
            }
            return rtn;
        }
    }
}
