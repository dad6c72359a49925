namespace Sputnik
{
    /// <summary>
    /// Resets a node's shared value to a text (empty when none is given).
    /// </summary>
    public static class SkAP
    {
        public static void resetCB(SputnikValue sv, string text) { sv.SetValueSTRING(text); }
    }

    public static class skap
    {
        public static void resetCB(SputnikValue sv) { sv.SetValueSTRING(""); }
    }
}
