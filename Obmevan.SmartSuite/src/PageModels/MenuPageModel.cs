using System.Windows.Input;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.PageModels.Login;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// The side menu: the signed-in user's name and logout; the mode rows are set by the container.
    /// </summary>
    public class MenuPageModel : BasePageModel
    {
        private readonly IUserManager _userManager;

        public MenuPageModel(IUserManager userManager)
        {
            _userManager = userManager;
        }

        public string UserName => $"{ApplicationSettings.UserDomain} / {ApplicationSettings.UserName}";

        public ICommand LogoutCommand => new Command(() => LoginPageModel.Logout(_userManager));
    }
}
