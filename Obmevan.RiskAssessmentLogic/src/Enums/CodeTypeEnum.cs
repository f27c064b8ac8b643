using System.ComponentModel;

namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Possible code types. Used when loading from file.
    /// </summary>
    public enum CodeTypeEnum
    {        
        /// <summary>
        /// Codes that identify possible risks
        /// </summary>
        [Description("Risk")]
        Risk,

        /// <summary>
        /// Hazard codes
        /// </summary>
        [Description("Hazard")]
        Hazard,

        /// <summary>
        /// Filtered Hazard codes
        /// </summary>
        [Description("FilteredHazard")]
        FilteredHazard
    }
}
