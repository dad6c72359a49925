/*
 * Implements "enumlist", which returns an array of the key names in the interpreter's enumList.
 * With no argument every key is returned. A regex argument keeps the keys it matches, and any
 * other argument is turned into a string and keeps the keys that contain it. The whole scan runs
 * under enumLock, so other code taking the same lock cannot change the dictionary mid-iteration.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfEnumList : COREFunction
    {
        public cfEnumList() { }
        public override String Name { get { return "enumlist"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if ((Params.Count != 0) &&
                (Params.Count != 1))
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }

            // The result becomes an emptied array before any filtering, so a call with a valid
            // argument count and no matching keys still returns an empty array.
            RS.sv.SetValueArray();
            SVList list = RS.sv.GetSVList();
            list.Clear();

            lock (mystack.myInterp.enumLock)
            {
                if (Params.Count > 0)
                {
                    // The check is on the parameter's own type before it is evaluated, so a regex
                    // literal is matched as a regex instead of being turned into a string.
                    if (Params[0].cType == ComputableType.REGEX)
                    {
                        RegexVariable rv = (RegexVariable)Params[0];
                        rv.Recompile(paramStack);
                        foreach (KeyValuePair<string, SVList> kvp in mystack.myInterp.enumList)
                        {
                            String str = kvp.Key;
                            if (rv.IsMatch(str, mystack))
                            {
                                list.Add(str);
                            }
                        }
                        return;
                    }

                    String szP = Params[0].Call(paramStack).GetString();
                    foreach (KeyValuePair<string, SVList> kvp in mystack.myInterp.enumList)
                    {
                        String str = kvp.Key;
                        // Ordinal substring test: an empty pattern keeps every key, and keys are
                        // listed in dictionary enumeration order.
                        if (str.Contains(szP))
                        {
                            list.Add(str);
                        }
                    }
                    return;
                }

                foreach (KeyValuePair<string, SVList> kvp in mystack.myInterp.enumList)
                {
                    list.Add(kvp.Key);
                }
            }
        }
    }
}
