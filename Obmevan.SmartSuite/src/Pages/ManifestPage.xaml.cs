/*
 * Loads the page's XAML-declared layout and, whenever a list item is tapped, clears the list's
 * selection so the tapped row is not left selected.
 */
using Obmevan.SmartSuite.Controls;
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManifestPage : BasePage
    {
        public ManifestPage() {
            InitializeComponent();
        }

        private void ListViewOnItemTapped(object sender, ItemTappedEventArgs e) {
            // A tap without an item returns early; otherwise the sender is cast to ListView, so
            // any other sender type would throw.
            if (e.Item == null) return;
            ((ListView) sender).SelectedItem = null;
        }
    }
}
