using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    /// <summary>
    /// Registry of built-ins keyed by lower-cased Name, where one key can list several aliases
    /// separated by '|'.
    /// </summary>
    public sealed class COREFunctionList
    {
        public Dictionary<string, COREFunction> COREFunctions = new Dictionary<string, COREFunction>();

        public COREFunctionList()
        {
        }

        public void Remove(COREFunction cmd)
        {
            COREFunctions.Remove(cmd.Name);
        }

        public void Add(COREFunction cmd)
        {
            // An empty name is never registered; Dictionary.Add throws on a duplicate key.
            if (cmd.Name.ToLower() != "")
            {
                COREFunctions.Add(cmd.Name.ToLower(), cmd);
            }
        }

        /// <summary>
        /// Both the query and each key split on '|', so "a|b" matches any function that has alias a
        /// or b.
        /// </summary>
        public Boolean Contains(String name)
        {
            name = name.ToLower();
            string[] names = name.Split('|');
            foreach (string subname in names)
            foreach (var cmd in COREFunctions)
            {
                string[] fnames = cmd.Key.Split('|');
                foreach (string fname in fnames)
                    if (fname == subname)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first alias match in dictionary enumeration order, or null when nothing
        /// matches.
        /// </summary>
        public COREFunction Find(String name)
        {
            name = name.ToLower();
            string[] names = name.Split('|');
            foreach (string subname in names)
            foreach (var cmd in COREFunctions)
            {
                string[] fnames = cmd.Key.Split('|');
                foreach (string fname in fnames)
                    if (fname == subname)
                        return cmd.Value;
            }
            return null;
        }

        public List<COREFunction> All()
        {
            return COREFunctions.Values.ToList<COREFunction>();
        }
    }
}
