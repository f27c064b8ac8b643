namespace Obmevan.SmartSuite.Core.Entities.Synchronization
{
    /// <summary>
    /// How much a synchronization reads: risk assessment count, page size and parallel requests.
    /// </summary>
    public class SynchronizationInfo
    {
        public int RiskAssessmentCount { get; set; }

        public int RiskAssessmentPageSize { get; set; }

        public int MaxParallelThreadsCount { get; set; }

        public long EnterpriseFolderId { get; set; }

        public bool IsPersonAtRiskProvided { get; set; }
    }
}
