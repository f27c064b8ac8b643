/*
 * A single-item selection page whose title comes from localized resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
	public class CobraTasksPage : Base.BaseSelectSingleItemPage
	{
		public CobraTasksPage ()
		{
            Title = SmartSuite.Resources.SmartSuiteRes.Tasks;
		}
	}
}
