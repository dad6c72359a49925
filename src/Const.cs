namespace Sputnik
{
    /// <summary>
    /// The program's own texts reached through a number; each holds the decimal text of its
    /// number (nothing is decoded).
    /// </summary>
    public static class Const
    {
        public const string Local_20 = "20";
        public const string Local_2883 = "2883";
        public const string Local_2934 = "2934";
        public const string Local_2960 = "2960";
        public const string Local_2969 = "2969";
        public const string Local_2972 = "2972";
        public const string Local_2997 = "2997";
        public const string Local_3010 = "3010";
        public const string Local_3029 = "3029";
        public const string Local_3045 = "3045";
        public const string Local_4179 = "4179";
        public const string Local_4232 = "4232";
        public const string Local_4273 = "4273";
        public const string Local_4321 = "4321";
        public const string Local_61330 = "61330";
    }

    public static class Localization
    {
        /// <summary>
        /// A function's message: its name and the text.
        /// </summary>
        public static string Message(string name, string text) { return name + ": " + text; }
    }
}
