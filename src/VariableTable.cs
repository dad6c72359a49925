/*
 * Keeps script variables in one global name table plus a stack of local scope tables, where the
 * last list entry is the innermost scope. Each STACK either carries its own scope list
 * (bUseStackVariables) or shares the static one, and GetLocalTable picks between them for every
 * local operation. Push and Pop must be paired around a scope. Local lookups, sets and Pop index
 * the scope list, so they throw if no scope has been pushed. Every public member takes myLock,
 * which is re-entrant, so the nested calls between these methods do not deadlock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public static class VariableTable
    {
        /// <summary>
        /// Single lock guarding the global table, the shared scope list and, while these methods
        /// run, any STACK-owned scope list.
        /// </summary>
        static readonly object myLock = new object();

        /// <summary>
        /// Name-to-value table reached from every STACK, whatever its bUseStackVariables setting.
        /// </summary>
        static SVList globalVariables = new SVList();

        /// <summary>
        /// Shared scope stack for any STACK whose bUseStackVariables is false; index 0 is the
        /// outermost scope and the last entry the innermost.
        /// </summary>
        static List<SVList> localVariables = new List<SVList>();

        /// <summary>
        /// Returns the live list, not a copy, so callers that add, remove or index it change the
        /// chosen STACK's scopes directly.
        /// </summary>
        static List<SVList> GetLocalTable(STACK mystack)
        {
            lock (myLock)
            {
                if (mystack.bUseStackVariables)
                    return mystack.localVariables;

                return localVariables;

            }
        }

        public static int GetStackCount(STACK mystack)
        {
            lock (myLock)
            {
                if (mystack.bUseStackVariables)
                    return mystack.localVariables.Count;

                return localVariables.Count;
            }
        }

        /// <summary>
        /// The new scope's ScopeType decides how GetSVLocal and GetSVLocalMaxDepth treat it, since
        /// FUNCTION scopes act as call boundaries there.
        /// </summary>
        public static void Push(ScopeType scopeType, STACK mystack)
        {
            lock (myLock)
            {
                SVList MyVarScope = new SVList();
                MyVarScope.ourScope = scopeType;
                GetLocalTable(mystack).Add(MyVarScope);
            }
        }

        /// <summary>
        /// Clears and then removes the innermost scope; with no scope pushed the last-index read
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static void Pop(STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);
                myLocalVariables[myLocalVariables.Count - 1].Clear();
                myLocalVariables.RemoveAt(myLocalVariables.Count - 1);
            }
        }

        /// <summary>
        /// Names in SVSave are taken out of the innermost scope with DeleteWithoutDispose first, so
        /// the later Clear no longer sees those entries.
        /// </summary>
        public static void Pop(List<string> SVSave, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                foreach (string X in SVSave)
                {
                    myLocalVariables[myLocalVariables.Count - 1].DeleteWithoutDispose(X);
                }
                myLocalVariables[myLocalVariables.Count - 1].Clear();
                myLocalVariables.RemoveAt(myLocalVariables.Count - 1);
            }
        }

        public static bool GlobalExists(string Name)
        {
            lock (myLock)
            {
                if (globalVariables.ContainsKey(Name))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Only the innermost scope is checked, unlike GetSVLocal, which also searches enclosing
        /// scopes.
        /// </summary>
        public static bool LocalExists(string Name, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[myLocalVariables.Count - 1].ContainsKey(Name))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// ANY tries the local search first and falls back to the globals only when that returns
        /// null; an unknown scope value yields null.
        /// </summary>
        public static SputnikValue GetSV(VarScope Scope, string Name, STACK mystack)
        {
            lock (myLock)
            {
                switch (Scope)
                {
                    case VarScope.ANY:
                        SputnikValue Temp = GetSVLocal(Name, mystack);
                        return (Temp == null) ? GetSVGlobal(Name, mystack) : Temp;
                    case VarScope.LOCAL:
                        return GetSVLocal(Name, mystack);
                    case VarScope.GLOBAL:
                        return GetSVGlobal(Name, mystack);
                    default:
                        return null;
                }
            }
        }

        public static void SetSVREF(VarScope Scope, string Name, SputnikValue Value, STACK mystack)
        {
            // A non-GLOBAL scope is forced to LOCAL when the STACK owns its scope list, or when
            // ANY is used with passByValue above 1, so such writes never reach the globals; SetSV
            // applies the same rule.
            if (Scope != VarScope.GLOBAL && ((Scope == VarScope.ANY && mystack.passByValue > 1) || mystack.bUseStackVariables))
            {
                Scope = VarScope.LOCAL;
            }

            lock (myLock)
            {
                switch (Scope)
                {
                    // With ANY, the local search picks the target: if Name is visible in a local
                    // scope the reference goes to the innermost scope through SetSVLocalREF,
                    // otherwise into the globals.
                    case VarScope.ANY:
                        SputnikValue Temp = GetSVLocal(Name, mystack);
                        if (Temp == null)
                            SetSVGlobalREF(Name, Value, mystack);
                        else
                            SetSVLocalREF(Name, Value, mystack);
                        break;
                    case VarScope.LOCAL:
                        SetSVLocalREF(Name, Value, mystack);
                        break;
                    case VarScope.GLOBAL:
                        SetSVGlobalREF(Name, Value, mystack);
                        break;
                }
            }
        }

        /// <summary>
        /// Wraps the text in a new SputnikValue and forwards to the overload below, which applies
        /// the same scope rules.
        /// </summary>
        public static void SetSV(VarScope Scope, string Name, string Value, SymEQType Action, STACK mystack)
        {
            lock (myLock)
            {
                SetSV(Scope, Name, new SputnikValue(Value), Action, mystack);
            }
        }

        public static void SetSV(VarScope Scope, string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            lock (myLock)
            {
                if (Scope != VarScope.GLOBAL && ((Scope == VarScope.ANY && mystack.passByValue > 1) || mystack.bUseStackVariables))
                {
                    Scope = VarScope.LOCAL;
                }
                switch (Scope)
                {
                    // Here a name found locally is modified in place by Action in whichever scope
                    // held it, not necessarily the innermost one; a miss creates or updates a
                    // global.
                    case VarScope.ANY:
                        SputnikValue Temp = GetSVLocal(Name, mystack);
                        if (Temp == null)
                            SetSVGlobal(Name, Value, Action, mystack);
                        else
                            Temp.Modify(Value, Action);
                        break;
                    case VarScope.LOCAL:
                        SetSVLocal(Name, Value, Action, mystack);
                        break;
                    case VarScope.GLOBAL:
                        SetSVGlobal(Name, Value, Action, mystack);
                        break;
                }
            }
        }

        /// <summary>
        /// Stores Value itself in the innermost scope, replacing any entry, so the table and the
        /// caller then hold the same object.
        /// </summary>
        public static void SetSVLocalREF(string Name, SputnikValue Value, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[myLocalVariables.Count - 1].ContainsKey(Name))
                    myLocalVariables[myLocalVariables.Count - 1][Name] = Value;
                else
                    myLocalVariables[myLocalVariables.Count - 1][Name] = Value;
            }
        }

        /// <summary>
        /// An existing entry is combined with Value according to Action; a new name gets a fresh
        /// SputnikValue built from Value, so Action is not used on first assignment.
        /// </summary>
        public static void SetSVLocal(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[myLocalVariables.Count - 1].ContainsKey(Name))
                    myLocalVariables[myLocalVariables.Count - 1][Name].Modify(Value, Action);
                else
                    myLocalVariables[myLocalVariables.Count - 1].Add(Name, new SputnikValue(Value, false));
            }
        }

        /// <summary>
        /// Works like SetSVLocal, but on index 0, the outermost scope of the chosen list.
        /// </summary>
        public static void SetSVLocalMaxDepth(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[0].ContainsKey(Name))
                    myLocalVariables[0][Name].Modify(Value, Action);
                else
                    myLocalVariables[0].Add(Name, new SputnikValue(Value, false));
            }
        }

        public static void SetSVGlobalREF(string Name, SputnikValue Value, STACK mystack)
        {
            lock (myLock)
            {
                if (globalVariables.ContainsKey(Name))
                    globalVariables[Name] = Value;
                else
                    globalVariables[Name] = Value;
            }
        }

        public static void SetSVGlobal(string Name, SputnikValue Value, SymEQType Action, STACK mystack)
        {
            lock (myLock)
            {
                if (globalVariables.ContainsKey(Name))
                    globalVariables[Name].Modify(Value, Action);
                else
                    globalVariables.Add(Name, new SputnikValue(Value, false));
            }
        }

        /// <summary>
        /// Looks in the outermost scope first, then walks from outermost inward through every scope
        /// except the innermost. Only the first FUNCTION scope met is searched, and later FUNCTION
        /// scopes are skipped, while non-function scopes are always searched. Example: with
        /// [FUNCTION a, block b, FUNCTION c, block d, e], a is checked twice, then b and d; c and e
        /// never are.
        /// </summary>
        public static SputnikValue GetSVLocalMaxDepth(string Name, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[0].ContainsKey(Name))
                    return myLocalVariables[0][Name];

                int CallCount = 0;
                for (int X = 0; X < myLocalVariables.Count - 1; X++)
                {
                    if (myLocalVariables[X].ourScope == ScopeType.FUNCTION)
                    {
                        if (CallCount == 0)
                        {
                            if (myLocalVariables[X].ContainsKey(Name))
                                return myLocalVariables[X][Name];
                        }
                        CallCount++;
                    }
                    else if (myLocalVariables[X].ContainsKey(Name))
                        return myLocalVariables[X][Name];
                }
                return null;
            }
        }

        /// <summary>
        /// Searches from the innermost scope outward and stops at the first hit. The nearest
        /// FUNCTION scope is searched and every further FUNCTION scope is skipped, but non-function
        /// scopes at any depth still are. Example: in [FUNCTION f holding x, block, FUNCTION g,
        /// block], a lookup of x checks both blocks and g, skips f and returns null, so GetSV then
        /// tries the globals.
        /// </summary>
        public static SputnikValue GetSVLocal(string Name, STACK mystack)
        {
            lock (myLock)
            {
                List<SVList> myLocalVariables = GetLocalTable(mystack);

                if (myLocalVariables[myLocalVariables.Count - 1].ContainsKey(Name))
                    return myLocalVariables[myLocalVariables.Count - 1][Name];

                int CallCount = 0;
                for (int X = myLocalVariables.Count - 1; X >= 0; X--)
                {
                    if (myLocalVariables[X].ourScope == ScopeType.FUNCTION)
                    {
                        if (CallCount == 0)
                        {
                            if (myLocalVariables[X].ContainsKey(Name))
                                return myLocalVariables[X][Name];
                        }
                        CallCount++;
                    }
                    else if (myLocalVariables[X].ContainsKey(Name))
                        return myLocalVariables[X][Name];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the stored object itself, so modifying it changes the global; null means no such
        /// global exists.
        /// </summary>
        public static SputnikValue GetSVGlobal(string Name, STACK mystack)
        {
            lock (myLock)
            {
                if (globalVariables.ContainsKey(Name))
                    return globalVariables[Name];

                return null;
            }
        }
    }
}
