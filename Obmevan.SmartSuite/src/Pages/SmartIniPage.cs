/*
 * A BaseHomePage subclass whose only added behavior is setting its title from the
 * SmartSuiteRes.Smart_Mini resource string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FreshMvvm;
using Xamarin.Essentials;

using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages
{
    public class SmartIniPage : BaseHomePage
    {
        public SmartIniPage()
        {
            this.Title = SmartSuiteRes.Smart_Mini;
        }
    }
}
