/*
 * On iOS, this sign-up page chains its form fields so that pressing return in one field moves
 * focus to the next, ending in the comment editor.
 */
using Obmevan.SmartSuite.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : Base.BasePage
    {
        public SignUpPage()
        {
            InitializeComponent();
            // On other platforms the fields get no chaining, so pressing return leaves focus where
            // it is.
            if (Device.OS == TargetPlatform.iOS)
            {
                InvokeNextFunction();
            }
        }

        /// <summary>
        /// This is called only from the constructor, so each handler is attached once per page
        /// instance.
        /// </summary>
        private void InvokeNextFunction()
        {
            NameEntry.Completed += (sender, e) => CompanyEntry.Focus();
            CompanyEntry.Completed += (sender, e) => EmailAddressEntry.Focus();
            EmailAddressEntry.Completed += (sender, e) => PhoneNumberEntry.Focus();
            // The chain stops at the comment editor, which gets no Completed handler here.
            PhoneNumberEntry.Completed += (sender, e) => CommentEditor.Focus();
        }
    }
}
