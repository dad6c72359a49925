namespace Sputnik
{
    /// <summary>
    /// Named texts of the window functions in WinWin.cs (their names and the parts of their
    /// error messages); each holds its own name as its text.
    /// </summary>
    public static class Macroses
    {
        public const string KMinOne = "KMinOne";
        public const string KRoutine = "KRoutine";
        public const string KMaxParOne = "KMaxParOne";
        public const string KMaxParTwo = "KMaxParTwo";
        public const string KWinActive_post = "KWinActive_post";
        public const string KWinKill_post = "KWinKill_post";
        public const string KIsVarSInt_post = "KIsVarSInt_post";
        public const string KCfWinKill = "KCfWinKill";
        public const string KCfWinActive = "KCfWinActive";
        public const string KCfWinActivate = "KCfWinActivate";
        public const string KCfIsVarSInt = "KCfIsVarSInt";
        public const string KCfIsVarDouble = "KCfIsVarDouble";
    }
}
