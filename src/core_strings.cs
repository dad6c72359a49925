namespace Sputnik
{
    // Named texts of the built-in functions' messages (each holds its own name).
    public static class core_strings
    {
        public const string FUNCTION_WRONG_PARAM_COUNT = "FUNCTION_WRONG_PARAM_COUNT";
        public const string MYSQL_NON_EXISTING_RESULT = "MYSQL_NON_EXISTING_RESULT";
    }

    public static class core_VarTypeError
    {
        public const string SPUTNIK_LIBRARY_ENCOUNTERED_NULL = "SPUTNIK_LIBRARY_ENCOUNTERED_NULL";
        public const string SPUTNIK_LIBRARY_SOCKET_CREATE = "SPUTNIK_LIBRARY_SOCKET_CREATE";
    }
}
