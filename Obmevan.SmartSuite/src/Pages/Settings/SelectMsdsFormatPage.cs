using Obmevan.SmartSuite.Pages.Base;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.Pages.Settings
{
    ///<summary>
    /// A page which allows the user to select the preferred MSDS format.
    ///</summary> 
    internal class SelectMsdsFormatPage : BaseSelectSingleItemPage
    {
        /// <summary>
        /// Internal, unlike the country and language pages; the base page supplies the list, this
        /// sets only the title.
        /// </summary>
        public SelectMsdsFormatPage()
        {
            // The title comes from the resource string, so it follows the app's current culture.
            Title = SmartSuiteRes.Select_MSDSFormat;
        }
    }
}
