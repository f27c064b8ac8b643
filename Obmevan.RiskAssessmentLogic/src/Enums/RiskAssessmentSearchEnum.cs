namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Risk assessment search attribute names
    /// </summary>
    public enum RiskAssessmentSearchEnum
    {
        /// <summary>
        /// Search by risk assessment name
        /// </summary>
        name,

        /// <summary>
        /// Search by risk assessment status
        /// </summary>
        status,

        /// <summary>
        /// Search by chemical health hazard rating
        /// </summary>
        hazard_rating,

        /// <summary>
        /// Search by chemical cas value
        /// </summary>
        cb_value
    }
}
