namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Defines possible hazard rating values
    /// </summary>
    public enum RiskAssessmentHazardRatingEnum
    {
        /// <summary>
        /// Hazard rating value N
        /// </summary>
        N = 5,

        /// <summary>
        /// Hazard rating value A
        /// </summary>
        A = 0,

        /// <summary>
        /// Hazard rating value B
        /// </summary>
        B = 1,

        /// <summary>
        /// Hazard rating value C
        /// </summary>
        C = 2,

        /// <summary>
        /// Hazard rating value D
        /// </summary>
        D = 3,

        /// <summary>
        /// Hazard rating value E
        /// </summary>
        E = 4,

        /// <summary>
        /// Undefined risk value.
        /// </summary>
        U = 255
    }
}
