using System.Collections.Generic;
using Sputnik;

namespace Singletons
{
    // The one-operation steps that cfIsSymbol runs through.

    internal static class InstanceHolder0993
    {
        public static int Count(List<Computable> Params) { return Params.Count; }
    }

    internal static class StaticHolder45
    {
        public static Computable Invoke(List<Computable> Params, int i) { return Params[i]; }
    }

    internal static class InstanceHolder0414
    {
        public static SputnikValue Invoke(Computable c, STACK mystack) { return c.GetSV(mystack); }
    }

    internal static class SingletonHolder0497
    {
        public static void Invoke(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
    }

    internal static class SingletonHolder1333
    {
        public static string Execute(string a, string b) { return a + b; }
    }

    internal static class StaticHolder1472
    {
        public static string Invoke(COREFunction f) { return f.Name; }
    }

    internal static class Holder098
    {
        public static string Execute(SputnikValue sv) { return (string)sv; }
    }

    internal static class InstanceHolder0737
    {
        public static void Invoke(SputnikValue sv, long value) { sv.SetValueINT64(value); }
    }
}
