namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    ///  Defines code type name.
    /// </summary>
    public enum CodeType
    {
        /// <summary>
        ///  Defines risk code type.
        /// </summary>
        Risk,
        
        /// <summary>
        ///  Defines hazard code type.
        /// </summary>
        Hazard
    }
}
