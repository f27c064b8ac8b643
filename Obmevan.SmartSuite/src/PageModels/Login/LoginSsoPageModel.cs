using System.Threading.Tasks;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.SL.Responses;

namespace Obmevan.SmartSuite.PageModels.Login
{
    /// <summary>
    /// Login of an account that signs in by SSO: the password field holds the token the SSO
    /// provider gave.
    /// </summary>
    public class LoginSsoPageModel : LoginPageModel
    {
        public LoginSsoPageModel(UserManager userManager) : base(userManager)
        {
        }

        protected override Task<AuthenticationResponse> AuthenticateAsync(UserCredentials credentials) =>
            _userManager.LoginSsoAsync(credentials.Domain, credentials.Username, credentials.Password, IsRemember);
    }
}
