using System.Linq;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Responses;
using Xamarin.Essentials;

namespace Obmevan.SmartSuite.BL.Managers
{
    /// <summary>
    /// Signs the user in and out. The signed-in user and the privileges the sign-in returned are
    /// kept in ApplicationSettings, so they outlast a restart.
    /// </summary>
    public class UserManager : IUserManager
    {
        private static readonly Mode[] Modes = { Mode.Smart_Sds, Mode.Smart_V, Mode.Smart_Mini, Mode.Smart_Cobra, Mode.Smart_Er };
        private readonly IServiceClient _serviceClient;

        public UserManager(IServiceClient serviceClient)
        {
            _serviceClient = serviceClient;
        }

        public bool IsLoggedIn => !string.IsNullOrEmpty(ApplicationSettings.UserName);

        /// <summary>
        /// True when the privileges hold at least one of the app's modes.
        /// </summary>
        public bool UserHasAccessToAnyMode => Modes.Any(x => ApplicationSettings.SystemPrivilegesList.Contains((int)x));

        /// <summary>
        /// On success the user is kept; the response carries the error text otherwise.
        /// </summary>
        public async Task<AuthenticationResponse> LoginAsync(string domain, string userName, string password, bool rememberMe)
        {
            var response = await _serviceClient.AuthenticateAsync(domain, userName, password, ApplicationSettings.Platform, AppInfo.VersionString);
            Keep(response, domain, userName, rememberMe);
            return response;
        }

        public Task<bool> CanDomainAuthBySso(string domainName)
        {
            return _serviceClient.CanDomainAuthBySso(domainName);
        }

        /// <summary>
        /// Signs in with the token the single sign-on provider gave.
        /// </summary>
        public async Task<AuthenticationResponse> LoginSsoAsync(string domain, string userName, string token, bool rememberMe)
        {
            var response = await _serviceClient.AuthenticateSsoAsync(new SsoCredentials
            {
                Domain = domain,
                Username = userName,
                Token = token,
                UserInfoUrl = SsoConstants.SSO_USER_INFO_URL,
                TokenInfoUrl = SsoConstants.SSO_TOKEN_INFO_URL,
                OperatingSystem = ApplicationSettings.Platform,
                Version = AppInfo.VersionString
            });
            Keep(response, domain, userName, rememberMe);
            return response;
        }

        /// <summary>
        /// Forgets the user and its privileges; the domain stays for the next sign-in.
        /// </summary>
        public void Logout()
        {
            ApplicationSettings.UserName = string.Empty;
            ApplicationSettings.Token = string.Empty;
            ApplicationSettings.SystemPrivilegesList = new int[0];
            ApplicationSettings.IsManageFoldersAllowed = false;
            ApplicationSettings.RememberMe = false;
        }

        private static void Keep(AuthenticationResponse response, string domain, string userName, bool rememberMe)
        {
            if (!response.IsSuccess)
            {
                return;
            }

            ApplicationSettings.UserDomain = domain;
            ApplicationSettings.UserName = userName;
            ApplicationSettings.Token = response.Token;
            ApplicationSettings.SystemPrivilegesList = response.Result?.User?.SystemPrivileges?.ToArray();
            ApplicationSettings.IsManageFoldersAllowed = response.Result?.User?.SystemPrivileges?.Contains(SystemPrivileges.ManageFolders) == true;
            ApplicationSettings.RememberMe = rememberMe;
        }
    }
}
