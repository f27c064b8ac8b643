/*
 * Builds the login form and, on iOS, chains the entries so finishing the account entry focuses the
 * user name entry, and finishing that focuses the password entry.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            InitializeComponent();

            // This runs after InitializeComponent so the entries exist before handlers attach;
            // other platforms get no chaining.
            if (Device.OS == TargetPlatform.iOS)
            {
                InvokeNextFunction();
            }
        }

        private void InvokeNextFunction()
        {
            AccountEntry.Completed += (sender, args) =>
            {
                UserNameEntry.Focus();
            };

            UserNameEntry.Completed += (sender, args) =>
            {
                PasswordEntry.Focus();
            };
        }
    }
}
