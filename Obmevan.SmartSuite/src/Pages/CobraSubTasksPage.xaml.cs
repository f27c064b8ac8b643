/*
 * Code-behind of a compiled XAML page titled from localized resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CobraSubTasksPage : ContentPage
	{
        public CobraSubTasksPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, overriding any XAML-set Title.
            Title = SmartSuite.Resources.SmartSuiteRes.SubTasks;
        }
    }
}
