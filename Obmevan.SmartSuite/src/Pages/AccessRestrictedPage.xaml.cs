/*
 * Defines a Xamarin.Forms page whose XAML markup is compiled at build time.
 */
using IR.XF.Standard.Framework.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessRestrictedPage : ContentPage
    {
        public AccessRestrictedPage()
        {
            // Builds the XAML-declared content, so it must run before any code uses those
            // elements.
            InitializeComponent();
        }
    }
}
