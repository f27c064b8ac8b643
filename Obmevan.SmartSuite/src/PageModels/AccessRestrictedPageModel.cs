using System.Windows.Input;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.PageModels.Login;
using FreshMvvm;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Shown to a signed-in user whose privileges hold no mode: log out or read the help.
    /// </summary>
    public class AccessRestrictedPageModel : BasePageModel
    {
        private readonly IUserManager _userManager;

        public AccessRestrictedPageModel(IUserManager userManager)
        {
            _userManager = userManager;
        }

        public ICommand LogoutCommand => new Command(() => LoginPageModel.Logout(_userManager));

        /// <summary>
        /// The page stands without a navigation container, so the help page is shown modally on it.
        /// </summary>
        public ICommand OpenHelpPageCommand => SingleExecutionCommand.FromFunc(() =>
            CurrentPage.Navigation.PushModalAsync(new NavigationPage(FreshPageModelResolver.ResolvePageModel<HelpPageModel>())));
    }
}
