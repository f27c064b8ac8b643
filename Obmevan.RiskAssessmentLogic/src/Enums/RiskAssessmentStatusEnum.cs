namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// The different statuses a Risk Assessment.
    /// </summary>
    public enum RiskAssessmentStatusEnum
    {
        /// <summary>
        /// Indicates that a risk assessment requires assessment for newly added chemicals from Safety Data Base
        /// </summary>
        AssessmentRequried,

        /// <summary>
        /// Indicates that a risk assessment was incompletely created and manual check is required.
        /// </summary>
        AssessmentIncomplete,

        /// <summary>
        /// indicates that a risk assessment requires reassessment
        /// </summary>
        ReassessmentRequired,

        /// <summary>
        ///  Indicates that a risk assessment is completed
        /// </summary>
        AssessmentCompleted,

        /// <summary>
        /// Indicates that a risk assessment is complete but no assessment is required
        /// </summary>
        AssessmentNotRequired
    }
}
