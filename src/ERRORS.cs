namespace Sputnik
{
    #region

    using System.Collections.Generic;

    #endregion

    /// <summary>
    ///   Keeps a set of descriptions for each error-message
    /// </summary>
    public sealed class ERRORS
    {
        #region Properties

        /// <summary>
        ///   An association of every error-message with it's description
        /// </summary>
        public static Dictionary<STACKErrors, string> ErrorMessages;

        #endregion

        /// <summary>
        ///   Initializes all error-messages
        /// </summary>
        public static void InitAll()
        {
            // A new dictionary replaces any earlier table, so calling InitAll again rebuilds every
            // entry from scratch rather than adding to the old set; readers holding the previous
            // instance keep the old one.
            ErrorMessages = new Dictionary<STACKErrors, string>();

            // InstanceHolder0308.Run receives the empty dictionary before any message is added, so
            // whatever it does sees no entries yet; moving it below the AddError calls changes
            // what it finds.
            Singletons.InstanceHolder0308.Run(ErrorMessages);

            // Add the error messages
            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                               STACKErrors.NONE,
                                               GeneralStrings.ERR_UNKNOWN);

            // Each error code is added once through SingletonHolder135.AddError; listing one code
            // twice may fail or overwrite, depending on that helper, so keep each STACKErrors
            // value to a single call.
            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                               STACKErrors.THROW,
                                               GeneralStrings.ERR_THROW);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                                        GeneralStrings.ERR_FUNCTION_WRONG_PARAM_COUNT);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.FUNCTION_NOT_FOUND,
                                        GeneralStrings.ERR_FUNCTION_NOT_FOUND);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.LABEL_NOT_FOUND,
                                        GeneralStrings.ERR_LABEL_NOT_FOUND);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.OBJECT_NULL,
                                        GeneralStrings.ERR_OBJECT_NULL);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.PARSE_FAILED,
                                        GeneralStrings.ERR_PARSE_FAILED);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.THREAD_ALREADY_EXISTS,
                                        GeneralStrings.ERR_THREAD_ALREADY_EXISTS);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.THREAD_DOES_NOT_EXIST,
                                        GeneralStrings.ERR_THREAD_DOES_NOT_EXIST);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.REGEX_INVALID,
                                        GeneralStrings.ERR_REGEX_INVALID);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.FILE_NOT_FOUND,
                                        GeneralStrings.ERR_FILE_NOT_FOUND);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.ACCESS_RESERVE_VARIABLE,
                                        GeneralStrings.ERR_ACCESS_RESERVE_VARIABLE);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                                        GeneralStrings.ERR_FUNCTION_WRONG_PARAM_TYPE);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.OVERLOAD_NOT_FOUND,
                                        GeneralStrings.ERR_OVERLOAD_NOT_FOUND);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.NAMESPACE_NOT_FOUND,
                                        GeneralStrings.ERR_NAMESPACE_NOT_FOUND);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.CLASS_NOT_FOUND,
                                        GeneralStrings.ERR_CLASS_NOT_FOUND);

            // The enum value is singular while the message constant ends in EXCEPTIONS; the
            // pairing is by these two names as written, so renaming either one must keep this line
            // in step.
            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.FUNCTION_EXCEPTION,
                                        GeneralStrings.ERR_FUNCTION_EXCEPTIONS);

            Singletons.SingletonHolder135.AddError(ErrorMessages,
                                        STACKErrors.INVALID_LINK_TYPE,
                                        GeneralStrings.ERR_INVALID_LINK_TYPE);

            // Any STACKErrors value left out of this list has no entry in ErrorMessages, so a
            // lookup by that code finds nothing; a new error code needs its own AddError call
            // here.
            Singletons.SingletonHolder135.AddError(ErrorMessages, STACKErrors.DLLSTRUCT_DEF_INVALID,
                                        GeneralStrings.ERR_DLLSTRUCT_DEF_INVALID);

            Singletons.SingletonHolder135.AddError(ErrorMessages, STACKErrors.DLLSTRUCT_DEF_NOT_FOUND,
                                        GeneralStrings.ERR_DLLSTRUCT_DEF_NOT_FOUND);
        }
    }
}
