using Obmevan.SmartSuite.Pages.Base;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages.Settings
{
    ///<summary>
    /// A page which allows the user to select the country.
    ///</summary> 
    public class SelectCountryPage : BaseSelectSingleItemPage
    {
        /// <summary>
        /// The base page supplies the single-choice list; this constructor only sets the localized
        /// title.
        /// </summary>
        public SelectCountryPage()
        {
            // The title comes from the resource string, so it follows the app's current culture.
            Title = SmartSuiteRes.Select_Country;
        }
    }
}
