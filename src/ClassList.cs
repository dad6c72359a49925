/*
 * Keeps a registry of Class objects keyed by lower-cased ID, with each member taking myLock around
 * the dictionary. Add and Remove lower-case the ID themselves, but Contains and Find use the name
 * exactly as given, so a name like "Foo" finds nothing while "foo" matches.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Holds all User-defined Classes
    /// </summary>
    public sealed class ClassList
    {
        public readonly Object myLock = new Object();
        public Dictionary<String, Class> Classs = new Dictionary<String, Class>();


        public ClassList()
        {

        }


        public void Remove(Class cmd)
        {
            lock (myLock)
            {
                Classs.Remove(cmd.ID.ToLower());
            }
        }

        public void Add(Class cmd)
        {
            lock (myLock)
            {
                // Assigning through the indexer replaces an existing entry with the same
                // lower-cased ID instead of throwing.
                Classs[cmd.ID.ToLower()] = cmd;
            }
        }
        public bool Contains(String name)
        {
            lock (myLock)
            {
                if (Classs.ContainsKey(name))
                {
                    return true;
                }
                return false;
            }
        }
        public Class Find(String name)
        {
            lock (myLock)
            {
                if (Contains(name))
                {
                    return Classs[name];
                }
                return null;
            }
        }
        public List<Class> All()
        {
            List<Class> cList;
            lock (myLock)
            {
                // Copying the values lets callers iterate the result after the lock is released.
                cList = new List<Class>(Classs.Values);
            }

            return cList;
        }
    }
}
