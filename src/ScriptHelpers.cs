namespace Sputnik
{
    /// <summary>
    /// Helpers that the built-in functions reach through one name.
    /// </summary>
    public static partial class ScriptHelpers
    {
        public static string FunctionName(COREFunction function) { return function.Name; }
    }
}
