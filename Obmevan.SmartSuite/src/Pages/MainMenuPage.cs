/*
 * Builds the main menu page and adds a toolbar logout item when it is constructed; a click runs
 * the logout command of the bound page model.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.PageModels;

namespace Obmevan.SmartSuite.Pages
{
    public partial class MainMenuPage : BasePage
    {
        public MainMenuPage()
        {
            InitializeComponent();
            AddLogoutButton(CommonRes.Logout);
        }

        public void AddLogoutButton(string text, ContentPage page = null)
        {
            ToolbarItem logoutButton = new ToolbarItem
            {
                Text = text
            };

            logoutButton.Clicked += (sender, e) => Logout();

            // With no page given, the item goes on this page; on another page it still runs this
            // page's logout.
            if (page == null)
            {
                page = this;
            }

            page.ToolbarItems.Add(logoutButton);
        }

        /// <summary>
        /// Does nothing when BindingContext is null or not a MainMenuPageModel.
        /// </summary>
        private void Logout()
        {
            (BindingContext as MainMenuPageModel)?.LogoutCommand.Execute(null);
        }
    }
}
