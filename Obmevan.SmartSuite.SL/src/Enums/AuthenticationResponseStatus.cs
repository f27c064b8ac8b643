/*
 * Lists the outcomes of a login, each carrying a Description text. Success, NotFound,
 * InternalServerError and NoInternet reuse the HTTP numbers 200, 404, 500 and 503, and the
 * login-specific failures sit in 241 to 247, so casting an int status lands on the matching
 * member. 0 is the default value and means an unexpected error.
 */
using System.ComponentModel;

namespace Obmevan.SmartSuite.SL.Enums
{
    public enum AuthenticationResponseStatus
    {
        [Description("Unexpected error")]
        UnexpectedError = 0,

        [Description("Authentication is successfully completed")]
        Success = 200,

        [Description("There is no such user")]
        NoSuchUser = 241,

        [Description("Password is incorrect")]
        IncorrectPassword = 242,

        [Description("User is locked")]
        UserLocked = 243,

        [Description("Subscription has expired")]
        SubscriptionExpired = 244,

        [Description("User password has expired")]
        PasswordExpired = 245,

        [Description("Current version is not supported. Please update application.")]
        VersionIsNotSupported = 246,

        [Description("Your operating system is not supported.")]
        OperatingSystemIsNotSupported = 247,
	
        [Description("Destination resource not found error")]
        NotFound = 404,

        [Description("Internal server error")]
        InternalServerError = 500,

        [Description("Check your Internet connection and try once again, please.")]
        NoInternet = 503
    }
}
