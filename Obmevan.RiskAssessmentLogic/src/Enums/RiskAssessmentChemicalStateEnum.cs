using System.ComponentModel;

namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Specific chemical states definition
    /// </summary>
    public enum RiskAssessmentChemicalStateEnum
    {
        /// <summary>
        /// represents chemical solid state
        /// </summary>
        [Description("solid")]
        Solid,

        /// <summary>
        /// represents chemical liquid state
        /// </summary>
        [Description("liquid")]
        Liquid,

        /// <summary>
        /// represents chemical gas state
        /// </summary>
        [Description("gas")]
        Gas
    }
}
