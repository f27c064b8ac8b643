/*
 * Opens the chemicals list, the folder tree or the manifest from the menu, and logs out. Only the
 * chemicals list receives data: the typed search text is handed to it on the push.
 */
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.PageModels.Login;
using IR.XF.Standard.Framework.Helpers;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Menu of chemicals, folders and the manifest, with a search text handed to the chemicals list.
    /// </summary>
    public class MainMenuPageModel : BasePageModel
    {
        private readonly IUserManager _userManager;
        private string _searchText;

        public MainMenuPageModel(IUserManager userManager)
        {
            _userManager = userManager;
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// SearchText is the init data of ChemicalsPageModel and is null when nothing was typed.
        /// </summary>
        public ICommand OpenChemicalsPageCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PushPageModel<ChemicalsPageModel>(SearchText));

        public ICommand OpenFoldersPageCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PushPageModel<ChemicalsTreePageModel>());

        public ICommand OpenManifestPageCommand => SingleExecutionCommand.FromFunc(() => CoreMethods.PushPageModel<ManifestPageModel>());

        /// <summary>
        /// Uses the shared static LoginPageModel.Logout, which signs out and replaces the main page
        /// with the login page.
        /// </summary>
        public ICommand LogoutCommand => new Command(() => LoginPageModel.Logout(_userManager));
    }
}
