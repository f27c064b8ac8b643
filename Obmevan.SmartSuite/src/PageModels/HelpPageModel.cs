/*
 * Declares an empty page model with only a parameterless constructor.
 */
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels
{
    public class HelpPageModel : BasePageModel
    {
        #region Constructor
        public HelpPageModel()
        {
        }

        #endregion
    }
}
