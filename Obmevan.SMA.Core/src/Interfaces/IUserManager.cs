/*
 * Contract for password and SSO login, SSO logout, local logout, checking login state and whether
 * a new user is logging in, and RFID authentication.
 */
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.Users;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IUserManager
    {
        Task<bool> LoginAsync(string domain, string username, string password, bool rememberMe);

        Task<bool> CanDomainAuthBySso(string domainName);

        Task<AuthSsoResponse> LoginSsoAsync(string domainName, string username, string token, string refreshToken, string userInfoUrl, string tokenInfoUrl);

        Task LogoutSsoAsync();

        bool IsLoggedIn { get; }

        void Logout();
        bool IsNewUserLoggingIn(string domain, string username);

        /// <summary>
        /// Returns an unnamed (bool, string) tuple.
        /// </summary>
        Task<(bool, string)> AuthenticateForRfid();

    }
}
