/*
 * Master-page menu item loaded from compiled XAML, which passes its layout to the inherited tap
 * handling.
 */
using Obmevan.SmartSuite.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageModeMenuItem : BaseMasterPageMenuItem
    {
        public MasterPageModeMenuItem()
        {
            InitializeComponent();
            // Needs InitializeComponent first, because that call assigns ModeItemLayout.
            AddTapHandler(ModeItemLayout);
        }
    }
}
