namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    /// <summary>
    /// One page of the user's risk assessments.
    /// </summary>
    public class GetRiskAssessmentByPageRequest
    {
        public int PageNumber { get; set; }

        public int PageItemsCount { get; set; }

        public long FolderId { get; set; }

        public bool IsUsePersonAtRisk { get; set; }
    }
}
