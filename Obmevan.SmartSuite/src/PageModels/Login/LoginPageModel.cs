using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL.Responses;
using FreshMvvm;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels.Login
{
    /// <summary>
    /// Signs the user in with account, user name and password (or the demo account) and switches
    /// the app to the mode menu; an account that signs in by SSO opens the SSO login page.
    /// </summary>
    public class LoginPageModel : FormBasedViewModel
    {
        /// <summary>
        /// The concrete manager: IUserManager (Core) cannot name the sign-in response of the
        /// service layer.
        /// </summary>
        protected readonly UserManager _userManager;

        private UserCredentials _userCredentials;
        private bool _isRemember;
        private bool _isErrorMessageVisible;
        private LoggingInState _loggingInState;

        public LoginPageModel(UserManager userManager)
        {
            _userManager = userManager;
            _userCredentials = new UserCredentials { Domain = ApplicationSettings.UserDomain };
            _isRemember = true;
        }

        public UserCredentials UserCredentials
        {
            get => _userCredentials;
            set
            {
                _userCredentials = value;
                RaisePropertyChanged(nameof(UserCredentials));
            }
        }

        public bool IsRemember
        {
            get => _isRemember;
            set
            {
                _isRemember = value;
                RaisePropertyChanged(nameof(IsRemember));
            }
        }

        public bool IsErrorMessageVisible
        {
            get => _isErrorMessageVisible;
            set
            {
                _isErrorMessageVisible = value;
                RaisePropertyChanged(nameof(IsErrorMessageVisible));
            }
        }

        public LoggingInState LoggingInState
        {
            get => _loggingInState;
            set
            {
                _loggingInState = value;
                RaisePropertyChanged(nameof(LoggingInState));
            }
        }

        public string InfoVersion => $"v {AppInfo.VersionString}";

        public ICommand ChangeRememberMeCommand => new Command(() => IsRemember = !IsRemember);

        public ICommand LoginCommand => SingleExecutionCommand.FromFunc(() => LoginAsync(UserCredentials));

        public ICommand LoginDemoUserCommand => SingleExecutionCommand.FromFunc(() => LoginAsync(new UserCredentials
        {
            Domain = SSConstants.DemoDomain,
            Username = SSConstants.DemoUserName,
            Password = SSConstants.DemoPassword
        }));

        /// <summary>
        /// Run when the account field is left: an account that signs in by SSO goes to the SSO
        /// login page with the account filled in.
        /// </summary>
        public ICommand LoginSsoCommand => SingleExecutionCommand.FromFunc<string>(async domain =>
        {
            if (await _userManager.CanDomainAuthBySso(domain))
            {
                await CoreMethods.PushPageModel<LoginSsoPageModel>(domain);
            }
        });

        public override void Init(object initData)
        {
            if (initData is string domain)
            {
                UserCredentials.Domain = domain;
            }
        }

        /// <summary>
        /// Shows the first page for a signed-in user: the mode menu, or the restricted page when
        /// the privileges hold no mode.
        /// </summary>
        public static void ShowStartPage(IUserManager userManager)
        {
            Application.Current.MainPage = userManager.UserHasAccessToAnyMode
                ? new SSMasterDetailNavigationContainer(NavigationContainerNames.MasterDetailPageContainer)
                : FreshPageModelResolver.ResolvePageModel<AccessRestrictedPageModel>();
        }

        /// <summary>
        /// Signs the user out and shows the login page again.
        /// </summary>
        public static void Logout(IUserManager userManager)
        {
            userManager.Logout();
            Application.Current.MainPage = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>(), NavigationContainerNames.LoginPageContainer);
        }

        protected virtual Task<AuthenticationResponse> AuthenticateAsync(UserCredentials credentials) =>
            _userManager.LoginAsync(credentials.Domain, credentials.Username, credentials.Password, IsRemember);

        private async Task LoginAsync(UserCredentials credentials)
        {
            IsErrorMessageVisible = false;
            if (!await IsModelValidAsync(credentials, false, true, CommonRes.Validator_ValidationProblem))
            {
                IsErrorMessageVisible = true;
                return;
            }

            IsLoading = true;
            LoggingInState = LoggingInState.LoggingIn;
            var response = await AuthenticateAsync(credentials);
            IsLoading = false;
            LoggingInState = LoggingInState.Idle;

            if (!response.IsSuccess)
            {
                Logger.Info($"Login failed for {credentials.Domain} / {credentials.Username}: {response.Status}");
                ErrorMessage = string.IsNullOrEmpty(response.ErrorMessage) ? CommonRes.CommonErrorMessage : response.ErrorMessage;
                IsErrorMessageVisible = true;
                return;
            }

            Logger.Info($"Logged as {credentials.Domain} / {credentials.Username}");
            ShowStartPage(_userManager);
        }
    }
}
