namespace Sputnik
{
    // Named texts of the program; each holds its own name as its text.

    /// <summary>
    /// Pieces of regex-replace messages and of the code that an expression replacement builds.
    /// </summary>
    public static class Resource
    {
        public const string pxLINE = "pxLINE";
        public const string pxChar = "pxChar";
        public const string pxChars = "pxChars";
        public const string pxDQuote = "pxDQuote";
        public const string pxSQuote = "pxSQuote";
        public const string rxReplaceOption = "rxReplaceOption";
        public const string forValidOptions = "forValidOptions";
    }

    /// <summary>
    /// The name of the function that stream unpacking calls.
    /// </summary>
    public static class LibraryMapper
    {
        public const string Structsb618bc0025e1312cff5ed80614186ae4 = "Structsb618bc0025e1312cff5ed80614186ae4";
    }

    /// <summary>
    /// The variable that holds a script's arguments (@ARGS).
    /// </summary>
    public static class FuncArgs
    {
        public const string ARGUMENTS_IDENTIFIER = "ARGUMENTS_IDENTIFIER";
    }
}
