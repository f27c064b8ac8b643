/*
 * Maps the RiskAssessmentDomainInfo table, which holds two integer settings, DataUsageMode and
 * CalculationLogic.
 */
using SQLite;

namespace Obmevan.SmartSuite.Database.Schema.RiskAssessment
{
  [Table("RiskAssessmentDomainInfo")]
  public class RiskAssessmentDomainInfoScheme
  {
    public int DataUsageMode { get; set; }
    public int CalculationLogic { get; set; }
  }
}
