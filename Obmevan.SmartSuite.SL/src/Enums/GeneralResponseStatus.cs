/*
 * Lists the outcomes of a general service request, with Description texts. 0 is the default, so an
 * unset status reads as UnexpectedError.
 */
using System.ComponentModel;

namespace Obmevan.SmartSuite.SL.Enums
{
    public enum GeneralResponseStatus
    {
        [Description("Unexpected error")]
        UnexpectedError = 0, //default value

        [Description("Request was canceled")]
        RequestCanceled = 1,

        [Description("Check your Internet connection and try once again, please")]
        NoInternet = 2,

        [Description("Request is successfully completed")]
        OK = 3,

        [Description("User is not autorized or token was expired")]
        Unauthorized = 4,

        /// <summary>
        /// Unnumbered members continue from 4, so RequestTimeoutError is 5, InternalServerError 6
        /// and ServiceUnavailable 7.
        /// </summary>
        [Description("Request timeout error")]
        RequestTimeoutError, //request was canceled regarding timeout

        [Description("Internal server error")]
        InternalServerError,

	    [Description("The server is currently unavailable")]
	    ServiceUnavailable,

        /// <summary>
        /// Other names of OK that the managers read.
        /// </summary>
        Ok = OK,
        /// <summary>
        /// Both aliases equal 3, so they compare equal to OK, and they carry no Description of
        /// their own.
        /// </summary>
        Success = OK
	}
}
