/*
 * Builds a static lookup table that maps each STACKErrors code to its message text from
 * GeneralStrings. ErrorMessages stays null until InitAll runs, so InitAll must be called before
 * any code reads it. Each call to InitAll fills the table again with the same code-to-text pairs,
 * so repeated calls give the same contents.
 */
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
            // A new dictionary is assigned on every call, so code holding a reference to an
            // earlier table keeps that older object rather than seeing this one.
            ErrorMessages = new Dictionary<STACKErrors, string>();

            ErrorMessages.Clear();

            // Add the error messages
            ErrorMessages[STACKErrors.NONE] = GeneralStrings.ERR_UNKNOWN;

            // Each error code is set once; setting one code twice keeps the later text.
            ErrorMessages[STACKErrors.THROW] = GeneralStrings.ERR_THROW;

            ErrorMessages[STACKErrors.FUNCTION_WRONG_PARAM_COUNT] = GeneralStrings.ERR_FUNCTION_WRONG_PARAM_COUNT;

            ErrorMessages[STACKErrors.FUNCTION_NOT_FOUND] = GeneralStrings.ERR_FUNCTION_NOT_FOUND;

            ErrorMessages[STACKErrors.LABEL_NOT_FOUND] = GeneralStrings.ERR_LABEL_NOT_FOUND;

            ErrorMessages[STACKErrors.OBJECT_NULL] = GeneralStrings.ERR_OBJECT_NULL;

            ErrorMessages[STACKErrors.PARSE_FAILED] = GeneralStrings.ERR_PARSE_FAILED;

            ErrorMessages[STACKErrors.THREAD_ALREADY_EXISTS] = GeneralStrings.ERR_THREAD_ALREADY_EXISTS;

            ErrorMessages[STACKErrors.THREAD_DOES_NOT_EXIST] = GeneralStrings.ERR_THREAD_DOES_NOT_EXIST;

            ErrorMessages[STACKErrors.REGEX_INVALID] = GeneralStrings.ERR_REGEX_INVALID;

            ErrorMessages[STACKErrors.FILE_NOT_FOUND] = GeneralStrings.ERR_FILE_NOT_FOUND;

            ErrorMessages[STACKErrors.ACCESS_RESERVE_VARIABLE] = GeneralStrings.ERR_ACCESS_RESERVE_VARIABLE;

            ErrorMessages[STACKErrors.FUNCTION_WRONG_PARAM_TYPE] = GeneralStrings.ERR_FUNCTION_WRONG_PARAM_TYPE;

            ErrorMessages[STACKErrors.OVERLOAD_NOT_FOUND] = GeneralStrings.ERR_OVERLOAD_NOT_FOUND;

            ErrorMessages[STACKErrors.NAMESPACE_NOT_FOUND] = GeneralStrings.ERR_NAMESPACE_NOT_FOUND;

            ErrorMessages[STACKErrors.CLASS_NOT_FOUND] = GeneralStrings.ERR_CLASS_NOT_FOUND;

            ErrorMessages[STACKErrors.FUNCTION_EXCEPTION] = GeneralStrings.ERR_FUNCTION_EXCEPTIONS;

            ErrorMessages[STACKErrors.INVALID_LINK_TYPE] = GeneralStrings.ERR_INVALID_LINK_TYPE;

            ErrorMessages[STACKErrors.DLLSTRUCT_DEF_INVALID] = GeneralStrings.ERR_DLLSTRUCT_DEF_INVALID;

            // Only the codes assigned above are present; reading any other code through the
            // indexer throws KeyNotFoundException, while TryGetValue returns false instead.
            ErrorMessages[STACKErrors.DLLSTRUCT_DEF_NOT_FOUND] = GeneralStrings.ERR_DLLSTRUCT_DEF_NOT_FOUND;
        }
    }
}
