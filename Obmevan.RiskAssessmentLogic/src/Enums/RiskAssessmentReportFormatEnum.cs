namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Represents file extensions types available in Risk Assessment report.
    /// </summary>
    public enum RiskAssessmentReportFormatEnum
    {
        /// <summary>
        /// Represents Html front-end instead of pdf file.
        /// </summary>
        Html,

        /// <summary>
        /// Represents Pdf back-end instead of Html front-end.
        /// </summary>
        Pdf
    }
}
