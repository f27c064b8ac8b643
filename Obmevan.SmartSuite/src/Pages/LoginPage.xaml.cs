/*
 * Loads the login page's compiled XAML and, on iOS only, chains the account, user name and
 * password entries so completing one focuses the next.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obmevan.SmartSuite.Pages.Base;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            InitializeComponent();
            if (Device.OS == TargetPlatform.iOS)
            {
                // Must follow InitializeComponent, which assigns the named entries; earlier, these
                // subscriptions would hit null fields.
                InvokeNextFunction();
            }
        }

        /// <summary>
        /// Controls the next Entry focus functionality
        /// </summary>
        private void InvokeNextFunction()
        {
            AccountEntry.Completed += (sender, e) =>
            {
                UserNameEntry.Focus();
            };
            UserNameEntry.Completed += (sender, e) =>
            {
                PasswordEntry.Focus();
            };
        }
    }
}
