/*
 * Sets up a login page whose entry fields, on iOS only, pass focus forward when the user completes
 * each one.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages.Login
{
    public partial class LoginSsoPage : BasePage
    {
        public LoginSsoPage()
        {
            InitializeComponent();

            // Other platforms get no focus chaining; the handlers are attached once per page
            // instance.
            if (Device.OS == TargetPlatform.iOS)
            {
                InvokeNextFunction();
            }
        }

        private void InvokeNextFunction()
        {
            AccountEntry.Completed += (sender, e) => { UserNameEntry.Focus(); };
            // The password field gets no Completed handler here, so the chain stops there.
            UserNameEntry.Completed += (sender, e) => { PasswordEntry.Focus(); };
        }
    }
}
