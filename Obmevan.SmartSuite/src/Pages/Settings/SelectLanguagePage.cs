using Obmevan.SmartSuite.Pages.Base;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages.Settings
{
    ///<summary>
    /// A page which allows the user to select the language.
    ///</summary> 
    public class SelectLanguagePage : BaseSelectSingleItemPage
    {
        /// <summary>
        /// The base page supplies the single-choice list; this constructor only sets the localized
        /// title.
        /// </summary>
        public SelectLanguagePage()
        {
            // The title comes from the resource string, so it follows the app's current culture.
            Title = SmartSuiteRes.Select_Language;
        }
    }
}
