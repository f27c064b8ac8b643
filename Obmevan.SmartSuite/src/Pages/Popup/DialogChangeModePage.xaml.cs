/*
 * Popup dialog page whose entire content is defined by its build-time compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogChangeModePage : PopupPage
    {
        public DialogChangeModePage()
        {
            // Builds the XAML-defined controls, which exist only after this call.
            InitializeComponent();
        }
    }
}
