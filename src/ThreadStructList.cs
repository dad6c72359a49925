/*
 * Keeps a registry of ThreadStruct entries keyed by lower-cased name, with lookups by name or by
 * Thread object. Every method takes myLock. Exists and Find call Contains while already holding
 * it, which works because a Monitor lock can be re-entered by the same thread. Lookups that miss
 * return a newly constructed ThreadStruct instead of null, and All hands back a copied list so
 * callers can iterate outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Sputnik
{
    public sealed class ThreadStructList
    {
        public object myLock = new object();
        public Dictionary<string, ThreadStruct> ThreadStructs = new Dictionary<string, ThreadStruct>();

        public ThreadStructList()
        {
        }

        public void Remove(ThreadStruct cmd)
        {
            lock (myLock)
            {
                // The key is lower-cased to match Add, and a name that is not present is simply
                // ignored.
                ThreadStructs.Remove(cmd.name.ToLower());
            }
        }

        public void Add(ThreadStruct cmd)
        {
            lock (myLock)
            {
                // Empty names are never stored, and an entry whose name differs only in case
                // replaces the old one: "Worker" then "WORKER" leave one entry under "worker".
                if ((((cmd.name.ToLower()) != "")))
                {
                    ThreadStructs[cmd.name.ToLower()] = cmd;
                }
            }

            return;
        }

        public bool ContainsKey(string name) { return Contains(name); }
        public ThreadStruct this[string name] { get { return Find(name); } }
        public bool Contains(string name)
        {
            lock (myLock)
            {
                name = name.ToLower();

                if (ThreadStructs.ContainsKey(name))
                {
                    return true;
                }

                return false;
            }
        }

        public bool Exists(string name)
        {
            lock (myLock)
            {
                name = name.ToLower();

                if (Contains(name))
                {
                    return true;
                }

                return false;
            }
        }

        public ThreadStruct Find(string name)
        {
            lock (myLock)
            {
                name = name.ToLower();

                if (Contains(name))
                {
                    return ThreadStructs[name];
                }

                // A miss returns a fresh ThreadStruct, so callers must check for it rather than
                // for null.
                return new ThreadStruct();
            }
        }

        public bool ThreadExists(Thread name)
        {
            lock (myLock)
            {
                // This is a linear scan comparing Thread references; the first match in dictionary
                // enumeration order wins.
                foreach (var p in ThreadStructs)
                {
                    if (p.Value.thread == name)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public ThreadStruct FindThread(Thread name)
        {
            lock (myLock)
            {
                foreach (var p in ThreadStructs)
                {
                    if (p.Value.thread == name)
                    {
                        return p.Value;
                    }
                }

                return new ThreadStruct();
            }
        }

        public List<ThreadStruct> All()
        {
            List<ThreadStruct> ThreadStructs2 = null;

            lock (myLock)
            {
                // The copy is taken under the lock, so later Add or Remove calls do not change the
                // returned list.
                ThreadStructs2 = new List<ThreadStruct>(ThreadStructs.Values);
            }

            return ThreadStructs2;
        }
    }
}
