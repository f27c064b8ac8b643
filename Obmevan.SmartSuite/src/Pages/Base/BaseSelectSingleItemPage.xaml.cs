using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages.Base
{
	/// <summary>
	/// Base page for handle selection in a list
	/// </summary>
	public partial class BaseSelectSingleItemPage : ContentPage
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public BaseSelectSingleItemPage()
		{
			// The binding context must supply Items, CancelCommand and ItemSelectedCommand.
			InitializeComponent();
		}
	}
}
