/*
 * Gives short constant names to the login success status and five of its failures, codes 200 and
 * 241 to 245. The operating-system and version failures, 246 and 247, have no alias here.
 */
using Obmevan.SmartSuite.SL.Enums;

namespace Obmevan.SmartSuite.SL.Utils
{
    public static class ResponseConstants
    {
        public const AuthenticationResponseStatus SUCCESS = AuthenticationResponseStatus.Success;
        public const AuthenticationResponseStatus NO_SUCH_USER = AuthenticationResponseStatus.NoSuchUser;
        public const AuthenticationResponseStatus INCORRECT_PASSWORD = AuthenticationResponseStatus.IncorrectPassword;
        public const AuthenticationResponseStatus USER_LOCKED = AuthenticationResponseStatus.UserLocked;
        public const AuthenticationResponseStatus SUBSCRIPTION_EXPIRED = AuthenticationResponseStatus.SubscriptionExpired;
        public const AuthenticationResponseStatus PASSWORD_EXPIRED = AuthenticationResponseStatus.PasswordExpired;
    }
}
