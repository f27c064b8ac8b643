/*
 * Groups the single sign-on OAuth2 settings: client credentials, the authorize, token, user-info,
 * token-info and logout endpoints, and the app's redirect URI. The fields are public static and
 * not readonly or const, so any code can reassign them at runtime.
 */
namespace Obmevan.SmartSuite.BL
{
    public class SsoConstants
    {
        public static string SSO_CLIENT_ID = "YOUR_CLIENT_ID";
        public static string SSO_CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        public static string SSO_AUTH_URL = "https://sso.example/oauth2/rest/authorize?domain=obmevan";
        public static string SSO_TOKEN_URL = "https://sso.example/oauth2/rest/token";
        public static string SSO_REDIRECT_URL = "sisot://sso/oauth2redirect";
        public static string SSO_USER_INFO_URL = "https://sso.example/oauth2/rest/userinfo";
        public static string SSO_TOKEN_INFO_URL = "https://sso.example/oauth2/rest/token/info";
        public static string SSO_LOGOUT_URL = "https://sso.example/oauth2/rest/userlogout";
    }
}
