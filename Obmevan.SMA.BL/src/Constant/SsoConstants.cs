namespace Obmevan.SMA.BL.Constant
{
    /// <summary>
    /// OAuth2 single sign-on settings. The fields are static and not readonly, so they can be
    /// reassigned at runtime.
    /// </summary>
    public class SsoConstants
    {
        public static string SSO_CLIENT_ID = "YOUR_SSO_CLIENT_ID"; //client_id is the public and identifiable name of the client. It is the same for all users for a particular client.
        public static string SSO_CLIENT_SECRET = "YOUR_SSO_CLIENT_SECRET";
        public static string SSO_AUTH_URL = "https://sso.example/oauth2/rest/authorize?domain=obmevan";
        public static string SSO_TOKEN_URL = "https://sso.example/oauth2/rest/token";
        /// <summary>
        /// Custom-scheme URI that the sign-in page redirects back to.
        /// </summary>
        public static string SSO_REDIRECT_URL = "sisot://sso/oauth2redirect";
        public static string SSO_USER_INFO_URL = "https://sso.example/oauth2/rest/userinfo";
        public static string SSO_TOKEN_INFO_URL = "https://sso.example/oauth2/rest/token/info";
        public static string SSO_LOGOUT_URL = "https://sso.example/oauth2/rest/userlogout";
    }
}
