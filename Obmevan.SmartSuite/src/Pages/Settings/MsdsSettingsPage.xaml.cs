/*
 * Builds a settings page from its compiled XAML markup on top of BasePage, adding no logic of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obmevan.SmartSuite.Pages.Base;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MsdsSettingsPage : BasePage
	{
		#region Constructors

		public MsdsSettingsPage()
		{
			// Creates the XAML-declared controls, so it must run before any code uses named
			// elements.
			InitializeComponent();
		}

		#endregion
	}
}
