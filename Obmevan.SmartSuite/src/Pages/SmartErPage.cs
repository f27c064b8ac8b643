/*
 * A BaseHomePage subclass that adds nothing but a title, read from the SmartSuiteRes.Smart_Er
 * resource string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FreshMvvm;
using Xamarin.Essentials;

using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages
{
    public class SmartErPage : BaseHomePage
    {
        public SmartErPage()
        {
            this.Title = SmartSuiteRes.Smart_Er;
        }
    }
}
