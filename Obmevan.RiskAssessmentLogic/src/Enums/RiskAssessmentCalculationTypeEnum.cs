namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Type of calculating Risk rating
    /// </summary>
    public enum RiskAssessmentCalculationTypeEnum
    {
        /// <summary>
        /// Represents Obmevan calculation algorithm value
        /// </summary>
        Obmevan,

        /// <summary>
        /// Represents User_Defined calculation algorithm value
        /// </summary>
        User_Defined
    }
}
