/*
 * A BaseHomePage subclass whose only added behavior is setting the page title from the
 * SmartSuiteRes.Smart_Cobra resource string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FreshMvvm;
using Xamarin.Essentials;

using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages
{
    public class SmartCobraPage : BaseHomePage
    {
        public SmartCobraPage()
        {
            this.Title = SmartSuiteRes.Smart_Cobra;
        }
    }
}
