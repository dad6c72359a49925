namespace Sputnik
{
    /// <summary>
    /// The message of each script error (ERRORS); each holds its own name as its text.
    /// </summary>
    public static class GeneralStrings
    {
        /// <summary>
        /// Each value is its own name, so renaming a constant changes the text scripts see. Being
        /// const, a new value reaches other assemblies only once they are rebuilt.
        /// </summary>
        public const string ERR_ACCESS_RESERVE_VARIABLE = "ERR_ACCESS_RESERVE_VARIABLE";
        public const string ERR_CLASS_NOT_FOUND = "ERR_CLASS_NOT_FOUND";
        public const string ERR_DLLSTRUCT_DEF_INVALID = "ERR_DLLSTRUCT_DEF_INVALID";
        public const string ERR_DLLSTRUCT_DEF_NOT_FOUND = "ERR_DLLSTRUCT_DEF_NOT_FOUND";
        public const string ERR_FILE_NOT_FOUND = "ERR_FILE_NOT_FOUND";
        public const string ERR_FUNCTION_EXCEPTIONS = "ERR_FUNCTION_EXCEPTIONS";
        public const string ERR_FUNCTION_NOT_FOUND = "ERR_FUNCTION_NOT_FOUND";
        public const string ERR_FUNCTION_WRONG_PARAM_COUNT = "ERR_FUNCTION_WRONG_PARAM_COUNT";
        public const string ERR_FUNCTION_WRONG_PARAM_TYPE = "ERR_FUNCTION_WRONG_PARAM_TYPE";
        public const string ERR_INVALID_LINK_TYPE = "ERR_INVALID_LINK_TYPE";
        public const string ERR_LABEL_NOT_FOUND = "ERR_LABEL_NOT_FOUND";
        public const string ERR_NAMESPACE_NOT_FOUND = "ERR_NAMESPACE_NOT_FOUND";
        public const string ERR_OBJECT_NULL = "ERR_OBJECT_NULL";
        public const string ERR_OVERLOAD_NOT_FOUND = "ERR_OVERLOAD_NOT_FOUND";
        public const string ERR_PARSE_FAILED = "ERR_PARSE_FAILED";
        public const string ERR_REGEX_INVALID = "ERR_REGEX_INVALID";
        public const string ERR_THREAD_ALREADY_EXISTS = "ERR_THREAD_ALREADY_EXISTS";
        public const string ERR_THREAD_DOES_NOT_EXIST = "ERR_THREAD_DOES_NOT_EXIST";
        public const string ERR_THROW = "ERR_THROW";
        public const string ERR_UNKNOWN = "ERR_UNKNOWN";
    }
}
