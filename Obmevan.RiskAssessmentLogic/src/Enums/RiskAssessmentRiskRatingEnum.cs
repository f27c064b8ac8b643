namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Defines possible hazards 
    /// </summary>
    public enum RiskAssessmentRiskRatingEnum
    {
        /// <summary>
        /// Value N
        /// </summary>
        N,

        /// <summary>
        /// Value A
        /// </summary>
        A,

        /// <summary>
        /// Value B
        /// </summary>
        B,

        /// <summary>
        /// Value C
        /// </summary>
        C,

        /// <summary>
        /// Value D
        /// </summary>
        D,

        /// <summary>
        /// Value E
        /// </summary>
        E,

        /// <summary>
        /// Undefined risk value.
        /// </summary>
        U = 255
    }
}
