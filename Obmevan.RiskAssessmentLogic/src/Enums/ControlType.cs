namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Control types. Represents colors
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Gives control text red background color on predefined list of controls.
        /// </summary>
        Predefined = 1,

        /// <summary>
        /// Gives control text green background color on user defined controls.
        /// </summary>
        UserDefined = 2
    }
}
