/*
 * Keeps the registry of built-in script functions, keyed by a lower-cased name, and looks them up
 * by any of the '|'-separated aliases a key holds. Add and Remove both derive the key through
 * ScriptName, so the same Name must be given to remove a function. Contains and Find scan every
 * entry instead of hashing, because one key can carry several aliases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class COREFunctionList
    {
        public Dictionary<string, COREFunction> COREFunctions = new Dictionary<string, COREFunction>();

        public COREFunctionList()
        {
        }

        public void Remove(COREFunction cmd)
        {
            COREFunctions.Remove(ScriptName(cmd.Name));
        }

        public void Add(COREFunction cmd)
        {
            if (cmd.Name.ToLower() != "")
            {
                // Dictionary.Add throws ArgumentException when another function already produced
                // the same key, so a duplicate name is not silently replaced.
                COREFunctions.Add(ScriptName(cmd.Name), cmd);
            }
        }

        /// <summary>
        /// The lower-cased key of a Name. A Name written as a whole signature, such as
        /// "var isEmpty(var varName)", is registered under the name it declares ("isempty").
        /// </summary>
        private static string ScriptName(string name)
        {
            int paren = name.IndexOf('(');
            if (paren > 0)
            {
                string head = name.Substring(0, paren).Trim();
                // With no space in the head, LastIndexOf gives -1 and the whole head is kept.
                name = head.Substring(head.LastIndexOf(' ') + 1);
            }
            return name.ToLower();
        }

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

        public COREFunction Find(String name)
        {
            name = name.ToLower();
            string[] names = name.Split('|');
            // Each query alias is tried against every key before the next alias is tried. For
            // example, "ImgComp" is lowered and matches the alias "imgcomp" inside the key
            // "streamcompare|imgcomp|imagecompare".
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
