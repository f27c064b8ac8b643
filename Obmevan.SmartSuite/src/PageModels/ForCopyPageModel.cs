/*
 * Declares an empty page model with only a parameterless constructor and no state or commands of
 * its own.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels
{
    public class ForCopyPageModel : BasePageModel
    {
        #region Constructor
        public ForCopyPageModel()
        {
        }

        #endregion
    }
}
