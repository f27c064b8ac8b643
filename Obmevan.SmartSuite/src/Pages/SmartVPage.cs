/*
 * BaseHomePage subclass whose only behavior is setting Title from a localized resource.
 */
namespace Obmevan.SmartSuite.Pages
{
    public class SmartVPage : BaseHomePage
    {
        public SmartVPage()
        {
            Title = SmartSuite.Resources.SmartSuiteRes.Smart_V;
        }
    }
}
